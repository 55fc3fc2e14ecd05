using UnityEngine;

namespace TorleVia
{
	//basic wrapper for an asset bundle so we can pass as reference
	public class ABHold  {
		/// <summary>
		/// Being a class, it lets a coroutine hand the loaded bundle back to its caller.
		/// </summary>
		public AssetBundle ab;
	}
}
