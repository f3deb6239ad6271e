using UnityEngine;

[ExecuteInEditMode]
public class UIResizeCollider : MonoBehaviour {
    public UIWidget widget;
    public BoxCollider m_collider;

    private int _width;
    private int _height;

	void Start () 
    {
        if (widget != null)
        {
            _width = widget.width;
            _height = widget.height;
        }
	}
	
	void Update () 
    {
        // The widget is polled every fourth frame, so a resize can reach the collider up to three
        // frames late. With no widget there is nothing to follow.
        if (Time.frameCount % 4 == 0 && widget != null)
        {
            if (widget.width != _width
                || widget.height != _height)
            {
                _width = widget.width;
                _height = widget.height;
                if (m_collider != null)
                {
                    m_collider.size = new Vector3(_width, _height, 0);
                    // Integer division applies here: a 101x51 widget gives center (50, -25), which
                    // puts the box below and right of the widget origin.
                    m_collider.center = new Vector3(_width / 2, -_height / 2, 0);
                }
            }
        }
	}
}
