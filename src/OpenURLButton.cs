/*
 * Opens the configured url with the platform's default handler when OpenURL runs.
 */
using UnityEngine;

public class OpenURLButton : MonoBehaviour
{
    [SerializeField]
    private string url;

    private void OpenURL()
    {
        Application.OpenURL(url);
    }
}
