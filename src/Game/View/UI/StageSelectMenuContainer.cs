using UnityEngine;
using UnityEngine.UI;
using Client.Framework.Core;
using Client.Framework.Localization;
using Client.Framework.Sounds;

namespace Client.Game.View.UI
{
	/// <summary>
	/// ステージ選択メニュー：流血、BGMとSEの音量、閉じる
	/// </summary>
	public class StageSelectMenuContainer : SystemBehaviour
	{
		private const string TouchSE = "click";

		[SerializeField]
		private Text bloodText;

		[SerializeField]
		private Text bgmText;

		[SerializeField]
		private Text seText;

		private void Start()
		{
			this._UpdateTexts();
		}

		public void OnClickBlood()
		{
			SoundManager.Instance.PlaySE(TouchSE);
			int bloodOff = PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0) == 0 ? 1 : 0;
			PlayerPrefsEx.SetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), bloodOff, true);
			this._UpdateTexts();
		}

		/// <summary>Volume goes up in steps of 25% and wraps from 100% to OFF, as in the game menu.</summary>
		public void OnClickBGM()
		{
			SoundManager.Instance.volume.BGM = this._NextVolume(SoundManager.Instance.volume.BGM);
			SoundManager.Instance.PlaySE(TouchSE);
			this._UpdateTexts();
		}

		public void OnClickSE()
		{
			SoundManager.Instance.volume.SE = this._NextVolume(SoundManager.Instance.volume.SE);
			SoundManager.Instance.PlaySE(TouchSE);
			this._UpdateTexts();
		}

		public void OnCancel()
		{
			SoundManager.Instance.PlaySE(TouchSE);
			this.SetActive(false);
		}

		private float _NextVolume(float volume)
		{
			volume += 0.25f;
			return volume > 1f ? 0f : volume;
		}

		private void _UpdateTexts()
		{
			bool bloodOn = PlayerPrefsEx.GetInt(GameConfig.SaveKey.BloodEffectOff.ToString(), 0) == 0;
			this.bloodText.text = LocalizeManager.Instance.GetText("STAGE_SELECT_MENU_BLOOD", bloodOn ? "ON" : "OFF");
			this.bgmText.text = this._VolumeText("BGM", SoundManager.Instance.volume.BGM);
			this.seText.text = this._VolumeText("SE", SoundManager.Instance.volume.SE);
		}

		private string _VolumeText(string name, float volume)
		{
			return string.Format("{0}: {1}", name, volume == 0f ? "OFF" : (int)(volume * 100) + "%");
		}
	}
}
