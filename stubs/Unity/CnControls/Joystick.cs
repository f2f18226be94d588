// Stand-in for the CnControls plug-in's joystick: while a touch is held, the child "thumb" sits at the
// touch's offset from the joystick's screen point, at most 60 pixels; it goes back to zero on release.
using UnityEngine;

namespace CnControls
{
    public class Joystick : MonoBehaviour
    {
        const float MaxOffset = 60;
        Transform thumb;

        void Awake()
        {
            thumb = transform.Find("thumb");
        }

        void Update()
        {
            Vector2 offset = Vector2.zero;
            if (Input.GetMouseButton(0))
            {
                offset = Input.mousePosition - UICamera.currentCamera.WorldToScreenPoint(transform.position);
                if (offset.magnitude > MaxOffset) offset = offset.normalized * MaxOffset;
            }
            thumb.localPosition = offset;
        }
    }
}
