/*
 * Once a second, sets the block's vertical texture tiling to Lerp(min, max, speed) and then swaps
 * min and max, so the tiling alternates between two values.
 */
using UnityEngine;

public class HurdleAnimation : MonoBehaviour {

    public MeshRenderer hurdleBlock;
    public float min,max;
    public float speed;
    private float temp;

	// Use this for initialization
	void Start () {
         
        InvokeRepeating("TilingAnimation", 0, 1);
	
	}
    void TilingAnimation()
    {
        hurdleBlock.material.mainTextureScale = new Vector2(hurdleBlock.material.mainTextureScale.x, Mathf.Lerp(min, max, speed));
        temp = max;
        max = min;
        min = temp;
    }
}
