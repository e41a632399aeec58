// Stand-in for an outside component: the game holds a field of this type and calls none of its members.
using UnityEngine;

public class GBNHZshow : MonoBehaviour
{
}
