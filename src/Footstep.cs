/*
 * A footprint that fades out linearly over 7.5 seconds of fixed steps and then destroys itself. It
 * can use a 2D quad, a 3D sphere, or both. Whichever renderer is unused gets destroyed in Start.
 */
using UnityEngine;

public class Footstep : MonoBehaviour {
	private float fadetime = 7.5f;
	private float fadecounter;
	public float alphaIntensity = 0.3f;

	private int frameCounter;

	public bool twoDmode;
	public Renderer quadRenderer;
	public Material footmaterial;
	public bool threeDmode = true;
	public Renderer sphererenderer;
	public Material spherematerial;

	void Start () {
	
		if(twoDmode)
			quadRenderer.material = new Material( footmaterial );
		else
			Destroy(quadRenderer.transform.gameObject);

		if(threeDmode)
			sphererenderer.material = new Material( spherematerial );
		else
			Destroy(sphererenderer.transform.gameObject);
	}

	void FixedUpdate(){
		
		fadecounter += Time.fixedDeltaTime;
		frameCounter += 1;
		
		//Manipulate the material's components to reduce alpha every tenth frame
		if (frameCounter % 10 == 0)
		{
			// Alpha equals 0.3 / 7.5 × (7.5 − elapsed). At 3.75 seconds this gives 0.15, and at
			// 7.5 seconds it gives 0. The RGB values always come from footmaterial. The colour is
			// only rewritten every tenth fixed step.
			Color color = new Color( footmaterial.color.r, footmaterial.color.g, footmaterial.color.b, alphaIntensity / fadetime * (fadetime - fadecounter) );
			
			if(twoDmode)
				quadRenderer.material.color = color;
			
			if(threeDmode)
				sphererenderer.material.color = color;
		}
		
		//When counter reaches given time remove the object, and the material instances made in Start
		if(fadecounter > fadetime) {
			if(twoDmode)
				Destroy(quadRenderer.material);
			if(threeDmode)
				Destroy(sphererenderer.material);
			Destroy(this.gameObject);
		}
		

	}


}
