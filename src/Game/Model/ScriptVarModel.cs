namespace Client.Game.Model
{
	/// <summary>
	/// スクリプトの変数。命令の arg に名前を書くと value に置き換わる。
	/// </summary>
	public class ScriptVarModel
	{
		public string name;
		public string value;
	}
}
