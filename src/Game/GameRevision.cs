using UnityEngine;

namespace Game
{
/**
 * @brief
 * 	Revision of current game client. Revision is defined at build time.
 */
	public class GameRevision : ScriptableObject
	{
		[SerializeField]
		int _revision;
		[SerializeField]
		int _changelist;
		[SerializeField]
		string _version = "1.00";

		public int Revision { get { return _revision; } }
		public string Version { get { return _version; } }
		public int Changelist { get { return _changelist; } }
	}
}
