/*
 * Moves a background quad with the camera every frame and scales it to fill the orthographic view.
 * It scrolls the texture horizontally, and moves the quad vertically, at a fraction of the
 * camera's distance from zeroPosition.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
	public Camera mainCamera;
	public Vector2 scrollingFactor = new Vector2(0.1f, 0.1f);
	public Vector2 zeroPosition;
    public float maxY = float.PositiveInfinity;
    public float minY = float.NegativeInfinity;
    public float relativeOffset = 0;
    public float relativeHeight = 1;
    public float backgroundZ = 100;

	Transform cameraTransform;
	Material backgroundMaterial;
    Transform backgroundTransform;

	void Start () {
		backgroundMaterial = renderer.material;
        backgroundTransform = transform;
		if(mainCamera == null) {
			mainCamera = Camera.main;
		}
		cameraTransform = mainCamera.transform;
        UpdatePosition();
	}

    public void UpdatePosition()
    {
		Vector3 cameraPosition = cameraTransform.position;
        // This is the full view height: orthographicSize 5 gives 10 units, and the quad's width is
        // aspect times that.
        float height = 2 * mainCamera.orthographicSize;
        // Repeat wraps the offset into 0 to 1. For example, camera x 25, zero x 5 and factor 0.1
        // give 2.0, which wraps to 0.
        backgroundMaterial.mainTextureOffset = new Vector2(Mathf.Repeat((cameraPosition.x - zeroPosition.x) * scrollingFactor.x, 1), -0.01f);
		// scrY is measured in view heights. Camera y 12, zero y 2, factor 0.1 and offset 0 give 1,
		// which lies within minY to maxY and places the quad 10 units above the camera when height
		// is 10.
		float scrY = Mathf.Clamp((cameraPosition.y - zeroPosition.y) * scrollingFactor.y + relativeOffset, minY, maxY);
        backgroundTransform.position = new Vector3(cameraPosition.x, cameraPosition.y + scrY * height, backgroundZ);
        backgroundTransform.localScale = new Vector3(mainCamera.aspect * height, relativeHeight * height, height);
    }
	
	void Update () {
		UpdatePosition();
	}
}
