/*
 * Picks random respawn points for pieces taken out of a goal, inside a totalWidth by totalHeight
 * rectangle centred on this object. Points within thinkness of the left or right edge can use the
 * full height, and points between them are kept to a strip of depth thinkness at +totalHeight/2,
 * so the area forms a U shape. When isReversed, totalHeight is made negative, which mirrors the
 * shape in y.
 */
using UnityEngine;

public class GoalRespawn : MonoBehaviour
{

    public bool isReversed;
    public float totalWidth;
    public float totalHeight;
    public float thinkness;
    Vector2 pointPosition;

    public Vector2 GetRandomPoint()
    {
        float reversedNum = 1;
        if (isReversed)
        {
            // The field itself is overwritten, so the negative height persists; Abs keeps repeated
            // calls from flipping it back.
            totalHeight = -1f * Mathf.Abs(totalHeight);
            reversedNum = -1;
        }

        float valueX = 0;
        float valueY = 0;

        valueX = Random.Range((-totalWidth) / 2, totalWidth / 2);

        // For example, with width 4, height 2 and thinkness 0.5, x -1.8 falls in a side strip and
        // y ranges from -1 to 1, while x 0 gets y from 0.5 to 1, or from -1 to -0.5 when reversed.
        if ((valueX <= (-totalWidth / 2 + thinkness)) || (valueX >= (totalWidth / 2 - thinkness)))
        {
            valueY = Random.Range((-totalHeight) / 2, totalHeight / 2);
        }
        else
        {
            valueY = Random.Range((totalHeight / 2 - reversedNum * thinkness), totalHeight / 2);
        }

        pointPosition = new Vector2(valueX, valueY);

        FenvotiaUtils.Log(pointPosition.ToString());
        // The point is turned into world space by adding this object's position.
        return pointPosition + (Vector2)transform.position;
    }

    /// <summary>
    /// Draws the U-shaped outline in the editor, using the same mirroring as GetRandomPoint.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        float reversedNum = 1;
        if (isReversed)
        {
            totalHeight = -1f * Mathf.Abs(totalHeight);
            reversedNum = -1;
        }
        Gizmos.DrawLine(new Vector3(transform.position.x - totalWidth / 2, transform.position.y - totalHeight / 2), new Vector3(transform.position.x - totalWidth / 2, transform.position.y + totalHeight / 2));
        Gizmos.DrawLine(new Vector3(transform.position.x - totalWidth / 2, transform.position.y + totalHeight / 2), new Vector3(transform.position.x + totalWidth / 2, transform.position.y + totalHeight / 2));
        Gizmos.DrawLine(new Vector3(transform.position.x + totalWidth / 2, transform.position.y + totalHeight / 2), new Vector3(transform.position.x + totalWidth / 2, transform.position.y - totalHeight / 2));
        Gizmos.DrawLine(new Vector3(transform.position.x + totalWidth / 2, transform.position.y - totalHeight / 2), new Vector3(transform.position.x + totalWidth / 2 - thinkness, transform.position.y - totalHeight / 2));
        Gizmos.DrawLine(new Vector3(transform.position.x + totalWidth / 2 - thinkness, transform.position.y - totalHeight / 2), new Vector3(transform.position.x + totalWidth / 2 - thinkness, transform.position.y + totalHeight / 2 - reversedNum*thinkness));
        Gizmos.DrawLine(new Vector3(transform.position.x + totalWidth / 2 - thinkness, transform.position.y + totalHeight / 2 - reversedNum * thinkness), new Vector3(transform.position.x - totalWidth / 2 + thinkness, transform.position.y + totalHeight / 2 - reversedNum * thinkness));
        Gizmos.DrawLine(new Vector3(transform.position.x - totalWidth / 2 + thinkness, transform.position.y + totalHeight / 2 - reversedNum * thinkness), new Vector3(transform.position.x - totalWidth / 2 + thinkness, transform.position.y - totalHeight / 2));
        Gizmos.DrawLine(new Vector3(transform.position.x - totalWidth / 2 + thinkness, transform.position.y - totalHeight / 2), new Vector3(transform.position.x - totalWidth / 2, transform.position.y - totalHeight / 2));
    }
}
