// Stand-in for the NGUI library: UIGrid; children keep their order, no cell layout is computed.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public void Reposition() { }
}
