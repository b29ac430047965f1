/*
 * Holds a key string and a fromFile flag, set in the Inspector.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AutoLoadLang : MonoBehaviour
{
    public string key;
    public bool fromFile = false;
}
