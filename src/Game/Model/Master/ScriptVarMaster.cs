/*
 * Looks up a script variable by exact name. When names repeat, the first match wins; when there is
 * none, it returns null.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	/// <summary>
	/// スクリプト変数マスタ
	/// </summary>
	public class ScriptVarMaster
	{
		public List<ScriptVarModel> list = new List<ScriptVarModel>();

		/// <summary>名前の変数。なければ null</summary>
		public ScriptVarModel Get(string name)
		{
			return this.list.Find(model => model.name == name);
		}
	}
}
