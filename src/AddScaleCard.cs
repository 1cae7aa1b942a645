/*
 * Scales the attached RectTransform to a set size while hovered and restores the scale it had at
 * Start when the pointer leaves.
 */
using UnityEngine;

public class AddScaleCard : MonoBehaviour
{
    RectTransform RT;
    Vector2 StartScale;
    public Vector2 Scale;

    void Start()
    {
        RT = this.gameObject.GetComponent<RectTransform>();
        StartScale = RT.localScale;
    }

    public void Enter()
    {
        RT.localScale = new Vector2(Scale.x, Scale.y); 
    }

    public void Exit()
    {
        RT.localScale = new Vector2(StartScale.x, StartScale.y);
    }
}
