// Stand-in for iTween's iTweenPath (the iTween library can't be had here): a list of path nodes
// kept on an object, handed to iTween.MoveTo as "path".
using UnityEngine;
using System.Collections.Generic;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>();
}
