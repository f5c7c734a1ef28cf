/*
 * Tints this object's renderer red while the pointer is over it and white when it leaves, and
 * exposes five public handlers that each either quit the application or open a fixed web address.
 * The per-instance isQuit flag picks which, so one script can serve exit and link buttons alike.
 */
using System;
[System.Serializable]
public partial class MenuLinks : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Read on every handler call, so changing it at runtime affects the next click.
    /// </summary>
    public bool isQuit;
    public void OnMouseEnter()
    {
        // Reading material gives this renderer its own material copy, so only this object changes
        // colour.
        GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.red;
    }
    public void OnMouseExit()
    {
        GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.white;
    }
    public void Facebook()
    {
        if (isQuit)
        {
            UnityEngine.Application.Quit();
        }
        else 
        {
            UnityEngine.Application.OpenURL("https://social.example/studio-page/");
        }
    }
    public void ValdaBex2016()
    {
        if (isQuit)
        {
            UnityEngine.Application.Quit();
        }
        else 
        {
            UnityEngine.Application.OpenURL("https://store.example/apps/dev?id=0000000000000000000");
        }
    }
    public void Youtube()
    {
        if (isQuit)
        {
            UnityEngine.Application.Quit();
        }
        else 
        {
            UnityEngine.Application.OpenURL("https://video.example/channel/studio-channel");
        }
    }
    public void Multiplayer()
    {
        if (isQuit)
        {
            UnityEngine.Application.Quit();
        }
        else 
        {
            UnityEngine.Application.OpenURL("https://store.example/apps/details?id=com.example.OnlineGame");
        }
    }
    public void SinglePlayer()
    {
        if (isQuit)
        {
            UnityEngine.Application.Quit();
        }
        else 
        {
            UnityEngine.Application.OpenURL("https://store.example/apps/details?id=com.example.OfflineGame");
        }
    }
    public void Main()
    {
        return;
    }
}
