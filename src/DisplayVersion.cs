/*
 * Shows "v. " plus the application version in this object's Text, which Awake caches before Start
 * uses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayVersion : MonoBehaviour
{
    Text _version;

    void Awake() {
        _version = GetComponent<Text>();
    }
    // Use this for initialization
    void Start()
    {
        _version.text = "v. " + Application.version;
    }

}
