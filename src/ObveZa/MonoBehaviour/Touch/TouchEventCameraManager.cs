/*
 * Each frame calls UpdateEvent(true) on every non-null camera in the inspector list. That call
 * only acts on cameras whose managed flag is set; the other cameras evaluate themselves from their
 * own Update.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObveZa.MonoBehaviour.Touch{
	//管理しているTouchEventCameraに対して判定を通知
	public class TouchEventCameraManager : UnityEngine.MonoBehaviour
	{
		//TouchEventCamera複数管理
		[SerializeField] private List<TouchEventCamera> touchEventCameraList = new List<TouchEventCamera>();

		//更新
		private void Update()
		{
			//登録件数分判定を通知
			for(int i=0, n=touchEventCameraList.Count; i<n; i++)
			{
				//null判定
				if(touchEventCameraList[i] == null)
				{
					continue;
				}
				//判定を通知
				touchEventCameraList[i].UpdateEvent(true);
			}
		}
	}
}
