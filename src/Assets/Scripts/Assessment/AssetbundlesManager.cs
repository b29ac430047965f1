using UnityEngine;

using UnityEngine.SceneManagement;

/// <summary>
/// Both callbacks are empty; attaching this component has no effect at runtime.
/// </summary>
public class AssetbundlesManager : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
