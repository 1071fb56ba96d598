/*
 * Rotates the object about its own vertical axis with a one-finger drag and scales it evenly with
 * a two-finger pinch, keeping the last pair of touches between frames to measure the pinch.
 */
using UnityEngine;

public class CALLEMEXMyRotate : MonoBehaviour
{

    Touch oldTouch1;
    Touch oldTouch2;
    Vector3 angle;
    // Update is called once per frame
    void Update()
    {


        if (Input.touchCount > 0)
        {

            if (Input.touchCount == 1)
            {
                Touch newTouch1 = Input.GetTouch(0);
                // Only a single tap rotates; a finger that lands as a double tap is ignored.
                if (newTouch1.tapCount == 1)
                {
                    Vector2 deltadis = newTouch1.deltaPosition;

                    // One pixel of horizontal drag is one degree around local Y: a drag of +10
                    // pixels gives angle (0,-10,0).
                    angle = Vector3.down * deltadis.x;
                    
                    transform.Rotate(angle, Space.Self);
                }
            }
            else
            {
                //遍历全部的触摸点
                Touch newTouch1 = Input.GetTouch(0);
                Touch newTouch2 = Input.GetTouch(1);
             
                //第2点刚开始接触屏幕, 只记录，不做处理
                if (newTouch2.phase == TouchPhase.Began)
                {
                    oldTouch2 = newTouch2;
                    oldTouch1 = newTouch1;
                    return;
                }
              
              
                //计算老的两点距离和新的两点间距离，变大要放大模型，变小要缩放模型
                float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);
                float newDistance = Vector2.Distance(newTouch1.position, newTouch2.position);

              
                //两个距离之差，为正表示放大手势， 为负表示缩小手势
                float offset = newDistance - oldDistance;
              
                //放大因子， 一个像素按 0.01倍来算(100可调整)
                float scaleFactor = offset / 100f;
                float MIN = 0.3f;
             
              
                //在当前缩放的基础上进行缩放
                Vector3 localScale = transform.localScale;
              
                // Fingers moving from 200 to 250 pixels apart give offset 50 and scaleFactor 0.5,
                // so scale 1 becomes 1.5 on every axis.
                Vector3 scale = new Vector3(localScale.x + scaleFactor, localScale.y + scaleFactor, localScale.z + scaleFactor);
         
                // A step that would take any axis to 0.3 or below is dropped, so pinching stops at
                // that floor.
                if ((scale.x > MIN) && (scale.y > MIN) && (scale.z > MIN))
                {
                    transform.localScale = scale;
                }
              
              
                //记住最新的触摸点，下次使用
                oldTouch1 = newTouch1;
                oldTouch2 = newTouch2;

            }
        }
    }

}
