using UnityEngine;
using System.Collections.Generic;

public class MessageBridge : MonoSingletone<MessageBridge>
{
    /// <summary>
    /// Method names must match receivers on this GameObject exactly.
    /// </summary>
    public Dictionary<ushort, string> BranchMethod = new Dictionary<ushort, string>()
	{
	    {0, "AnsLogin"},
	    {1, "AsnVersionCheck"},
	};

	/// <summary>
	/// 메시지 보내기...!. 단 중요한 메시지는 이벤트 리스너에 등록되어 있는지 확인해야함
	/// </summary>
	/// <param name="methodName"></param>
	public void InvokeMessage(string methodName)
	{
		// With DontRequireReceiver, a name that has no receiver is dropped silently.
		SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
	}

	public void InvokeMessage(UiEvent eventMsg)
	{
		
	}
}
