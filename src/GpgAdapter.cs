/*
 * Exposes static login hooks for a MonoBehaviour: Start calls TryToLogin, whose body is empty, and
 * IsAuthenticated returns false in every case.
 */
using UnityEngine;

public class GpgAdapter : MonoBehaviour
{
    static ConnectingState connectionState;
    
    public static event System.Action OnConnectedToGPG;

    public static event System.Action OnFailedConnectingToGPG;

    public static GpgAdapter Instance = null;

    public static bool IsAuthenticated
    {
        get
        {
            return false;
        }
    }

    void Start()
    {
        TryToLogin();
    }

    public static void TryToLogin()
    {
    }
}
