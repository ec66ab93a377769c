/*
 * Editor gizmos for a track slice: a blue cube at each point and a green line joining consecutive
 * points, drawn only when selected.
 */
using UnityEngine;
   

public class TrackSlice : MonoBehaviour 
{
	public Transform correspondingTrackPiece;
	public TrackPoint[] points;
	public int sliceIndex;
		
	public void OnDrawGizmosSelected()
	{
		if (points == null)
		{
			return;
		}
		
		for (int i=0; i < points.Length; i++)
		{				
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(points[i].position, Vector3.one);
			
			if (i+1 < points.Length)
			{				
				Gizmos.color = Color.green;
				Gizmos.DrawLine(points[i].position, points[i+1].position);
			}
		}
	}
}
