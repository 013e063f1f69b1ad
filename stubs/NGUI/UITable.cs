// Stand-in for the NGUI library: UITable; children keep their order, no cell layout is computed.
using UnityEngine;

public class UITable : MonoBehaviour
{
    public void Reposition() { }
}
