/*
 * A loading screen that is kept across scene loads and shown with or without its header.
 */
using UnityEngine;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    public Image ProgressImage;

    [SerializeField]
    private GameObject Header;

    void Awake()
    {
        // The object is not destroyed when a new scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void Show(bool withHeader)
    {
        gameObject.SetActive(true);
        Header.SetActive(withHeader);
    }
}
