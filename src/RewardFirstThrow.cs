/*
 * Declares a component holding an unassigned JSON operation field and two public string constants,
 * a request URL and a key, which no shown method uses.
 */
using UnityEngine;
using LitJson;
using ObveZa.MonoBehaviour.WWW;

public class RewardFirstThrow : MonoBehaviour
{
    private ObveZa.MonoBehaviour.WWW.Json.JsonOperation operation;

    public const string URL_INSERT_CF_APP_INSTALL_DATA = "http://203.0.113.10:8080/Reward/rest/user/insert_install_info";
    public const string INSERT_CF_APP_INSTALL_KEY = "com.obveza.firstlogin";
}
