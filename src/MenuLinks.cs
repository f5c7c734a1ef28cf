using System;
[System.Serializable]
public partial class MenuLinks : UnityEngine.MonoBehaviour
{
    public bool isQuit;
    /// <summary>
    /// Unity calls this only when the object has a Collider, and GetComponent throws if there is no
    /// Renderer.
    /// </summary>
    public void OnMouseEnter()
    {
        // Reading .material creates a per-object copy, so the tint affects only this item.
        GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.red;
    }
    public void OnMouseExit()
    {
        // This resets to white, not to the material's starting colour.
        GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.white;
    }
    public void Facebook()
    {
        System.Boolean localboolean1 = true;
        // isQuit is checked before any URL, so when it is true this handler quits the game instead
        // of opening its link; every handler in this class follows the same rule.
        if ((isQuit == localboolean1)) 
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
        System.Boolean localboolean2 = true;
        if ((isQuit == localboolean2)) 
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
        System.Boolean localboolean3 = true;
        if ((isQuit == localboolean3)) 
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
        System.Boolean localboolean4 = true;
        if ((isQuit == localboolean4)) 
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
        System.Boolean localboolean5 = true;
        if ((isQuit == localboolean5)) 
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
        // Unity does not call a method named Main.
        return;
    }
}
