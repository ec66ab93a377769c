/*
 * Stores a track as slices of recorded points and moves a cursor, TrackSimulatedPosition, through
 * them. GetBestTrackPoint places a cursor at the nearest point, optionally restricted to one track
 * piece. Tick advances the cursor one point, possibly branching at a split point with odds
 * weighted toward the player's piece. Start numbers the slices so their sliceIndex matches their
 * array position.
 */
using UnityEngine;

[System.Serializable]
public class TrackSimulatedPosition
{
    public int sliceIndex;
    public int pointIndex;
}

public class TrackData : MonoBehaviour
{
    public TrackSlice[] slices;

    void Start()
    {
        for (int i = 0; i < slices.Length; i++)
        {
            slices[i].sliceIndex = i; // Waaaaay faster than using "IndexOf" method
        }
    }

    public TrackPoint GetTrackPoint(TrackSimulatedPosition position)
    {
        return slices[position.sliceIndex].points[position.pointIndex];
    }

    /// <summary>
    /// Squared-distance search over every point; a null trackPiece searches all slices. If no slice
    /// matches, the cursor stays at slice 0, point 0.
    /// </summary>
    public TrackSimulatedPosition GetBestTrackPoint(Transform trackPiece, Vector2 position)
    {
        TrackSimulatedPosition result = new TrackSimulatedPosition();
        float bestDistance = Mathf.Infinity;
        for (int i = 0; i < slices.Length; i++)
        {
            if (trackPiece != null && slices[i].correspondingTrackPiece != trackPiece)
            {
                continue;
            }

            for (int j = 0; j < slices[i].points.Length; j++)
            {
                float currentDistance = (position - slices[i].points[j].position).sqrMagnitude;
                if (bestDistance > currentDistance)
                {
                    bestDistance = currentDistance;
                    result.sliceIndex = i;
                    result.pointIndex = j;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Updates the position of the track being driven at the moment
    /// Returns false if there is nowhere else to go (end of track, probably)
    /// </summary>
    public bool Tick(TrackSimulatedPosition position)
    {
        // With a null playerBase, any slice whose correspondingTrackPiece is unset counts as the
        // player's piece.
        return Tick(position, null, 0.5f);
    }

    /// <summary>
    /// Mutates position in place. At a split point inside a slice, the car stays in its slice with
    /// probability followPlayerChance if this slice is the player's piece, 1 − followPlayerChance
    /// if the branch is, and 0.5 otherwise. At a slice's last point it takes the split if one
    /// exists; otherwise it returns false and leaves position unchanged.
    /// </summary>
    public bool Tick(TrackSimulatedPosition position, Transform playerBase, float followPlayerChance)
    {
        TrackPoint currentTrackPoint = slices[position.sliceIndex].points[position.pointIndex];

        if (position.pointIndex + 1 < slices[position.sliceIndex].points.Length)
        {
            if (currentTrackPoint.splitPointSliceIndex >= 0)
            {
                float chance = 0.0f;

                if (slices[position.sliceIndex].correspondingTrackPiece == playerBase)
                {
                    chance = followPlayerChance;
                }
                else if (slices[currentTrackPoint.splitPointSliceIndex].correspondingTrackPiece == playerBase)
                {
                    chance = 1.0f - followPlayerChance;
                }
                else
                {
                    chance = 0.5f;
                }

                if (Random.value <= chance)
                {
                    position.pointIndex++;
                }
                else
                {
                    position.sliceIndex = currentTrackPoint.splitPointSliceIndex;
                    position.pointIndex = currentTrackPoint.splitPointPointIndex;
                }
            }
            else
            {
                position.pointIndex++;
            }
        }
        else if (currentTrackPoint.splitPointSliceIndex >= 0)
        {
            position.sliceIndex = currentTrackPoint.splitPointSliceIndex;
            position.pointIndex = currentTrackPoint.splitPointPointIndex;
        }
        else
        {
            return false;
        }

        return true;
    }
}
