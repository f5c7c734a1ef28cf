// Stand-in for Photon PUN classic's PhotonStream and PhotonMessageInfo (PUN can't be had here):
// the stream is a queue of boxed values, written by the owner and read back in the same order.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    private readonly Queue<object> values = new Queue<object>();

    // A reading stream is made with the values the owner sent.
    public PhotonStream(bool write, params object[] incoming)
    {
        isWriting = write;
        if (incoming != null)
        {
            foreach (object value in incoming)
            {
                values.Enqueue(value);
            }
        }
    }

    public bool isWriting { get; private set; }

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
