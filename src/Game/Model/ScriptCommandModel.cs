namespace Client.Game.Model
{
	/// <summary>
	/// スクリプトの命令の一行。label ごとに id の順で実行する。
	/// command: "text"（arg の文言キーをOKダイアログで表示）、"wait"（arg 秒待つ）、"call"（コンテナの arg メソッドを呼ぶ）
	/// </summary>
	public class ScriptCommandModel
	{
		public int id;
		public string label;
		public string command;
		public string arg;
	}
}
