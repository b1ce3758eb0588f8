/*
 * Gives the commands of one script label in execution order.
 */
using System.Collections.Generic;

namespace Client.Game.Model.Master
{
	/// <summary>
	/// スクリプト命令マスタ
	/// </summary>
	public class ScriptCommandMaster
	{
		public List<ScriptCommandModel> list = new List<ScriptCommandModel>();

		/// <summary>ラベルの命令を id 順に返す</summary>
		public List<ScriptCommandModel> GetList(string label)
		{
			List<ScriptCommandModel> commands = this.list.FindAll(model => model.label == label);
			// The list from FindAll is a copy, so sorting it leaves list in load order. An unknown
			// label gives an empty list.
			commands.Sort((a, b) => a.id.CompareTo(b.id));
			return commands;
		}
	}
}
