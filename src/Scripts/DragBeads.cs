/*
 * While the object is dragged, moves it toward the mouse's world x at m_Speed units per second,
 * with y and z kept. Releasing the button stops it where it is.
 */
using UnityEngine;

public class DragBeads : MonoBehaviour
{
    public Vector3 mousePos;
    bool b_Clicked;
    public float m_Speed = 2f;
    Vector3 m_TargetLocation = Vector3.zero;
    
    
    void Start()
    {
        m_TargetLocation = transform.position;
    }
    
    void Update()
    {
        if(Input.GetMouseButtonUp(0))
        {
            b_Clicked = false;
        }

        if(!b_Clicked )
        {
            // Outside a drag the target follows the object itself, so MoveTowards has nothing to
            // do.
            m_TargetLocation = transform.position;
        }
        
        transform.position = Vector3.MoveTowards(transform.position, m_TargetLocation, m_Speed * Time.deltaTime);
    }

    void OnMouseDrag()
    {

        b_Clicked = true;
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        // The target is updated only while the mouse's world x is beyond 1.5; otherwise the
        // previous target stays.
        if(pos.x > 1.5f)
        {
            pos.z = gameObject.transform.position.z;
            pos.y = gameObject.transform.position.y;
            m_TargetLocation = pos;
        }
        
    }
}
