using UnityEngine;

public class SocialLoginButton : MonoBehaviour
{

    public GameObject facebookActive;
    public UILabel facebookLabel;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Re-read every frame so the label follows a language change without a restart.
        facebookLabel.text = LocalizationCustom.Get("343", LocalizationCustom.LocalizeType.Button);
    }

}
