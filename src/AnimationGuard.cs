/*
 * Scrolls this object's material texture offset each frame to animate its surface. OneType moves
 * the offset along Y and TwoType along X with Y held at 0.18. The moving axis wraps back to 0 once
 * it reaches maxOffsetY. Start caches the renderer that both modes write to.
 */
using UnityEngine;

public class AnimationGuard : MonoBehaviour {

	public TypeAnimations Type;

	private Renderer CacheRenderer;

	public float offsetY;
	public float offsetX;
	public float maxOffsetY = 2f;
	public float SpeedGuard;


	public enum TypeAnimations
	{
		OneType,
		TwoType
	}
	

	private void Start () 
	{
	
		CacheRenderer = GetComponent<Renderer> ();
	}

	private void Update()
	{
		switch(Type)
		{
		case TypeAnimations.OneType:
			OneType();
			break;
		case TypeAnimations.TwoType:
			TwoType();
			break;
		}
	}

	public void OneType()
	{
		offsetX = 0;
		offsetY += SpeedGuard * Time.deltaTime;

		if (offsetY >= maxOffsetY)
			offsetY = 0;



		CacheRenderer.material.mainTextureOffset = new Vector2 (offsetX, offsetY);
	}

	public void TwoType()
	{
		offsetY = 0.18f;
		offsetX += SpeedGuard * Time.deltaTime;


		if (offsetX >= maxOffsetY)
			offsetX = 0;
		

		CacheRenderer.material.mainTextureOffset = new Vector2 (offsetX, offsetY);
	}


}
