// Stand-in for the waypoint-AI asset's path container. The AI that walks it is not here.
using UnityEngine;

public class SAICWaypointsContainer : MonoBehaviour { }
