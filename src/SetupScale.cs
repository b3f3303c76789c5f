using UnityEngine;

/// <summary>
/// Camera to use for handling the GUI texture.  
/// This script is used to aid in scaling GUI textures across different platforms like web, PC and iPhones, iPads, etc.
/// </summary>
[RequireComponent(typeof(GUITexture))]
public class SetupScale : MonoBehaviour
{	
	/// <summary>
	/// The screen shape the texture was authored for: iPhones is 3:2 (1.5) and iPad is 4:3
	/// (≈1.333).
	/// </summary>
	public enum AspectRatioExtended
	{
		NAN		=	0
		, iPhones	=	1			// 3:2	//1.5
		, iPad		=	2   	    // 4:3	//1.33
	}
	public AspectRatioExtended	aspectRatioTypeInEditorMode;
	private AspectRatioExtended	aspectRatioTypeInCurrentDevice;
	
	// Scale mode enum
	public enum ScaleModeExtended
	{
		NAN				=	0
		, ScaleToFit	=	1
		, ScaleToFill	=	2
	}
	public ScaleModeExtended scalingMode = ScaleModeExtended.ScaleToFit;
	
	public void Awake() {
		// Scaling needs both fields set. A NAN authored ratio logs an error, and a NAN scale mode
		// leaves the texture as is.
		if(AspectRatioExtended.NAN != aspectRatioTypeInEditorMode)
		{
			if(ScaleModeExtended.NAN != scalingMode)
			{
				scaleTheTextureWithScreen();
			}
			else
			{
				//Nothing
			}
		}
		else
		{ 
			Debug.LogError("Current Aspect Ratio should be set to use scaling!"); 
		}
	}
	
	public bool isAspectRatioSameWithEditor()
	{
		return true;
	}
	
	public void scaleTheTextureWithScreen()
	{
		// Screen aspect ratios
		float aspectScreen 			= Screen.width * 1f / Screen.height;		//So that float, not int, division
		float aspectAppliedInScreen	= transform.localScale.x / transform.localScale.y;
		float aspectTexture 		= 0;
		
		switch(aspectRatioTypeInEditorMode)
		{
		case AspectRatioExtended.iPhones:
			aspectTexture 	= 1.5f;
			break;
		case AspectRatioExtended.iPad:
			aspectTexture	= 4f / 3f;
			break;
		default:
			aspectTexture	= -1;
			break;
		}
		
		aspectRatioTypeInCurrentDevice = AspectRatioExtended.NAN;
		
		// Exact float comparison: only screens whose width/height is exactly 3:2 or 2:3 (e.g. 960x640,
		// 640x960) or 4:3 or 3:4 (e.g. 1024x768, 768x1024) are classified. Every other screen stays
		// NAN and is never rescaled.
		if(aspectScreen == (float)1.5 || aspectScreen == 2f / 3f)
		{
			aspectRatioTypeInCurrentDevice = AspectRatioExtended.iPhones;
		}
		else if(aspectScreen == 4f / 3f || aspectScreen == 3f / 4f)
		{
			aspectRatioTypeInCurrentDevice = AspectRatioExtended.iPad;
		}
		
		Debug.Log("Aspect Ratio Type Current Device : " + aspectRatioTypeInCurrentDevice);

		// scaledTexture needs to be larger
		if (aspectRatioTypeInEditorMode != aspectRatioTypeInCurrentDevice	&&
			aspectRatioTypeInEditorMode != AspectRatioExtended.NAN 			&&
			aspectRatioTypeInCurrentDevice != AspectRatioExtended.NAN )
		{
			// Only a texture wider than the screen is adjusted.
			if (aspectTexture > aspectScreen) 
			{
				switch(scalingMode)
				{
				case ScaleModeExtended.ScaleToFit:
					// Scale down the height
					transform.localScale = new Vector3(transform.localScale.x, transform.localScale.x * aspectScreen / (aspectTexture * aspectAppliedInScreen), transform.localScale.z);
					break;
					
				case ScaleModeExtended.ScaleToFill:
					// Scale up the width
					transform.localScale = new Vector3(transform.localScale.y * (aspectTexture * aspectAppliedInScreen) / aspectScreen, transform.localScale.y, transform.localScale.z);
					break;
					
				default:
					break;
				}
			}
			else
			{
			}
		}
		else
		{
		}
	}
}
