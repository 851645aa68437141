/*
 * Writes msg to the Unity console only when Client.instance.IsLoging() returns true.
 */
using UnityEngine;
using GardeVio;

namespace GardeVio
{
	public class DebugLog
	{
		
		public static void Log (string msg)
		{
			if (Client.instance.IsLoging ()) {
				Debug.Log (msg);
			}
		}
	}
}
