/*
 * Resizes a bottom-bar button: the sprite width (truncated to int) and the collider width follow
 * the argument, and the optional divider line moves to half that width.
 */
using UnityEngine;

public class BottomBarButton : MonoBehaviour {
    public UISprite     downImg;
    public BoxCollider  collider;

    public UISprite     spriteLine;

    public void RefreshSize(float width)  {
        downImg.width = (int)width;
        collider.size = new Vector3(width, collider.size.y, collider.size.z);
        if(spriteLine != null) {
            spriteLine.transform.localPosition = new Vector3(width*0.5f,0);
        }
    }
}
