// Stand-in for Photon PUN classic's PhotonStream and PhotonMessageInfo (PUN can't be had here):
// offline nothing makes a stream, so OnPhotonSerializeView is never called. The stream is a queue
// of boxed values, read back in the order they were sent.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    private readonly Queue<object> values = new Queue<object>();

    public bool isWriting { get; }

    public void SendNext(object obj)
    {
        if (!isWriting)
        {
            Debug.LogError("PhotonStream.SendNext on a stream that is reading.");
            return;
        }
        values.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        if (isWriting)
        {
            Debug.LogError("PhotonStream.ReceiveNext on a stream that is writing.");
            return null;
        }
        if (values.Count == 0)
        {
            Debug.LogError("PhotonStream.ReceiveNext read past the values that were sent.");
            return null;
        }
        return values.Dequeue();
    }
}

public struct PhotonMessageInfo
{
}
