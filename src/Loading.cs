/*
 * Shows and hides a loading overlay through the singleton instance. On activates the root, plays
 * the tween forward, can swap the loading sprite and raise the panel depth, and sets the
 * background's visibility. Off hides the root and background and writes back the sprite name and
 * panel depth that the latest On saved. Both return early when the instance or root is missing,
 * and each unassigned component is skipped.
 */
using UnityEngine;

public class Loading : Cross.Singleton<Loading> {
	[SerializeField]
	private GameObject root;
	[SerializeField]
	private UIPanel panel;
	[SerializeField]
	private UITweener tweener;
	[SerializeField]
	private UISprite loadingSprite;
	[SerializeField]
	private UISprite backgroundSprite;
	
	/// <summary>
	/// Sprite name captured by On and written back by Off.
	/// </summary>
	private string loadingSpriteName = string.Empty;
	/// <summary>
	/// Panel depth captured by On and restored by Off.
	/// </summary>
	private int depth;

	public static void On(bool force = false, bool background = false, string spriteName = null){
		if (Instance == null){
			return;
		}
		if (Instance.root == null){
			return;
		}
		
		//root
		if (!Instance.root.gameObject.activeSelf){
			Instance.root.gameObject.SetActive(true);
		}
		
		//tween
		if (Instance.tweener != null){
			Instance.tweener.PlayForward();
		}
		
		//sprite
		if (Instance.loadingSprite != null){
			// Saved even when no replacement name is given, so Off writes back whatever name was
			// current at this On.
			Instance.loadingSpriteName = Instance.loadingSprite.spriteName;
			if (!string.IsNullOrEmpty(spriteName)){
				Instance.loadingSprite.spriteName = spriteName;
			}
		}
		
		//panel
		if (Instance.panel != null){
			Instance.depth = Instance.panel.depth;
			if (force){
				// With force, depth 99999 puts this panel above NGUI panels of lower depth; the
				// previous depth is already saved for Off.
				Instance.panel.depth = 99999;
			}
		}
		
		//background
		if (Instance.backgroundSprite != null){
			if (Instance.backgroundSprite.gameObject.activeSelf != background){
				Instance.backgroundSprite.gameObject.SetActive(background);
			}
		}
	}
	
	public static void Off(){
		if (Instance == null){
			return;
		}
		if (Instance.root == null){
			return;
		}
		
		//root
		if (Instance.root.gameObject.activeSelf){
			Instance.root.gameObject.SetActive(false);
		}

		//sprite
		if (Instance.loadingSprite != null){
			Instance.loadingSprite.spriteName = Instance.loadingSpriteName;
		}
		
		//panel
		if (Instance.panel != null){
			Instance.panel.depth = Instance.depth;
		}
		
		//background
		if (Instance.backgroundSprite != null){
			if (Instance.backgroundSprite.gameObject.activeSelf){
				Instance.backgroundSprite.gameObject.SetActive(false);
			}
		}
	}
}
