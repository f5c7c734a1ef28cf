// Stand-in for ExitGames.Client.Photon.Hashtable (Photon PUN classic can't be had here):
// a dictionary whose indexer reads null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
