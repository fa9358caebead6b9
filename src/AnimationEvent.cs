/*
 * Lets an animation event activate each listed target object and send it a named method call
 * carrying a string parameter; the A, B and C methods are empty.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Animationから呼ぶための簡易スクリプト
/// </summary>
public class AnimationEvent : MonoBehaviour
{
	public List<TouchMessage.SendObject> sendObjects;			// SendMessage用ネームリスト
	

	// Commandを呼ぶ
	public void Event()
	{
		ExecuteSendMessage(sendObjects);
	}
	public void A()
	{

	}
	public void B(int b)
	{
		
	}
	public void C(string c)
	{
		
	}



	/// <summary>
	/// SendObjectの情報からメソッドを実行/リスト
	/// </summary>
	private void ExecuteSendMessage(List<TouchMessage.SendObject> sendObjectList)
	{

		
		// Entries run in list order, and a null target entry is skipped.
		for (int i = 0; i < sendObjectList.Count; i++)
		{
			
			if (sendObjectList[i].sendObject != null)
			{
				
				// Inactive targets are switched on first, because Unity does not deliver
				// SendMessage to inactive objects.
				if (sendObjectList[i].sendObject.activeSelf == false) sendObjectList[i].sendObject.SetActive(true);
				try
				{
					// DontRequireReceiver means a target with no matching method raises no error.
					sendObjectList[i].sendObject.SendMessage(sendObjectList[i].methodName, sendObjectList[i].stringParam, SendMessageOptions.DontRequireReceiver);
				}
				catch
				{

					// An exception from one target skips only that entry, and the loop carries on
					// with the rest.
					continue;
				}
			}
			
		}
	}
}
