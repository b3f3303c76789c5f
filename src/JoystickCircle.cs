/*
 * Turns touch or mouse input into a virtual joystick whose direction goes to outputAngleRad and
 * whose strength, from 0 to 1, goes to outputForce. Each frame, Update releases the joystick while
 * SnapView.isSnapView is set. Otherwise it hands touches to TouchControlForJoystick, or treats
 * mouse button 0 as finger 0 when there are none. A press inside areaAvailable claims the joystick
 * by storing its finger id in lastFingerId and fades the two GUITextures in; in dynamic mode it
 * also centres the area there. The owner's later positions go through showThumbFinger. Release
 * runs Reset once, and a quick second tap resets the camera instead.
 */
using UnityEngine;
using System.Collections;

public class JoystickCircle : MonoBehaviour
{
    /// <summary>
    /// Camera control script that is reset on double tap
    /// </summary>
    public CameraRelativeControlExt cameraControl;

    /// <summary>
    /// Camera field of view
    /// </summary>
    public float cameraFOV = 73.0f;

    /// <summary>
    /// Pivot Rotation for Camera
    /// </summary>
    public Vector3 cameraPivotRot = new Vector3(0.0f,0.0f,0.0f);

    /// <summary>
    /// Enables the joystick area to be the whole screen, allowing dynamic joystick appearance anywhere on the screen
    /// </summary>
    public bool isDynamicLocation = true;

    /// <summary>
    /// ratio of radius of thumb area to the horizontal length of the screen
    /// </summary>
    public float radiusThumbAreaRatio;

    private float radiusThumbArea;

    /// <summary>
    /// Displays thumb area forever
    /// </summary>
    public bool isThumbAreaAlwaysVisible;

    /// <summary>
    /// Displays thumb finger forever
    /// </summary>
    public bool isThumbFingerAlwaysVisible;

    /// <summary>
    /// Touch offset position
    /// </summary>
    public Vector2 touchOffsetRatio = new Vector2(0, 0);

    /// <summary>
    /// Rect area available to activate joystick anytime the touch event happens
    /// </summary>
    public Rect areaAvailableRatio = new Rect(0, 0, 0.15f, 0.15f);

    /// <summary>
    /// Fade in time for thumb area
    /// </summary>
    public float timeFadeInThumbArea = 0.4f;

    /// <summary>
    /// Fade out time for thumb area
    /// </summary>
    public float timeFadeOutThumbArea = 0.4f;

    /// <summary>
    /// Fade in time for thumb finger
    /// </summary>
    public float timeFadeInThumbFinger = 0.4f;

    /// <summary>
    /// Fade out time for thumb finger
    /// </summary>
    public float timeFadeOutThumbFinger = 0.4f;

    /// <summary>
    /// Default time to return back the thumb finger position to the thumb area center.
    /// </summary>
    public float timeReturnBackOrigin = 0.2f;

    /// <summary>
    /// Variable indicating the finger id which has recently performed event to avoid any other event with other fingers
    /// </summary>
    public int lastFingerId = -1;

    /// <summary>
    /// True once Reset has run since input stopped, so idle frames do not call it again and restart
    /// its coroutines.
    /// </summary>
    public bool isResetPreviously = true;

    /// <summary>
    /// Area centre in screen pixels; showThumbFinger measures offsets from it and showThumbArea
    /// moves it to each press.
    /// </summary>
    private Vector2 positionInitialThumbArea;
    public enum OutputForceType
    {
        Linear = 0,
        Cubic,
        Exponential
    }
    public OutputForceType forceOutputType;

    /// <summary>
    /// output angle in radian
    /// </summary>
    public float outputAngleRad = 0;

    /// <summary>
    /// output force ranges between 0 and 1
    /// </summary>
    public float outputForce = 0;

    // Current state components
    private Component[] thumbComponents;
    private GUITexture guiThumbArea;
    private GUITexture guiThumbFinger;
    private GUITexture guiExit;
    private Transform transformThumbArea;
    private Transform transformThumbFinger;
    private float alphaInitialThumbArea;
    private float alphaInitialThumbFinger;
    private Vector2 touchOffset;

    /// <summary>
    /// Area available to perform touch event
    /// </summary>
    private Rect areaAvailable;

    public float lastTapTime = -1;
    public float moveTapTime = -1;
    public float tapTime = -1;
    /// <summary>
    /// Taps closer than this many seconds count as a double tap; Start overwrites it with 0.3.
    /// </summary>
    public float doubleTapTheshold= 0.15f;
    public float movementTheshold = 0.2f;

    private Touch touch;
    private Vector2 touchPositionFinger;
    
    private bool isHitOnRect = false;
    /// <summary>
    /// True in a frame where some input drives the joystick; if snap view starts, Update then
    /// forces a Reset.
    /// </summary>
    private bool hasTouchOnButton = false;

    public void Start()
    {
		// Replaces the inspector values: dynamic placement, hidden when idle, and an area one full
		// screen wide and high.
		isDynamicLocation    = true;
		isThumbAreaAlwaysVisible	= false;
		isThumbFingerAlwaysVisible	= false;
		areaAvailableRatio.width	= 1;
		areaAvailableRatio.height	= 1;
		doubleTapTheshold	= 0.3f;


        // The first GUITexture found is the thumb area and the second the finger, so the hierarchy
        // order matters; fewer than two throws.
        thumbComponents = GetComponentsInChildren(typeof(GUITexture));
        guiThumbArea = (GUITexture)thumbComponents[0];
        guiThumbFinger = (GUITexture)thumbComponents[1];
        alphaInitialThumbArea = guiThumbArea.color.a;
        alphaInitialThumbFinger = guiThumbFinger.color.a;

        Debug.Log("alphaInitialThumbArea: " + alphaInitialThumbArea);
        Debug.Log("alphaInitialThumbFinger: " + alphaInitialThumbFinger);

        transformThumbArea = guiThumbArea.transform;
        transformThumbFinger = guiThumbFinger.transform;

        areaAvailable.x = areaAvailableRatio.x * Screen.width;
        areaAvailable.y = areaAvailableRatio.y * Screen.height;
        areaAvailable.width = areaAvailableRatio.width * Screen.width;
        areaAvailable.height = areaAvailableRatio.height * Screen.height;

        touchOffset = new Vector2(touchOffsetRatio.x * Screen.width, touchOffsetRatio.y * Screen.height);

        // Without a positive ratio the radius is half the area texture's width: localScale.x 0.2
        // on a 1000-pixel-wide screen gives 100 pixels.
        radiusThumbArea = radiusThumbAreaRatio * Screen.width;
        if (radiusThumbArea <= 0)
            radiusThumbArea = transformThumbArea.localScale.x * Screen.width / 2; 

        // GUITexture positions are viewport fractions, so scaling by the screen size gives pixels.
        positionInitialThumbArea = new Vector2(transformThumbArea.position.x * Screen.width, transformThumbArea.position.y * Screen.height);

        if (isThumbAreaAlwaysVisible == false)
        {
            guiThumbArea.color = new Color(guiThumbArea.color.r, guiThumbArea.color.g, guiThumbArea.color.b, 0);
        }

        if (isThumbFingerAlwaysVisible == false)
        {
            guiThumbFinger.color = new Color(guiThumbFinger.color.r, guiThumbFinger.color.g, guiThumbFinger.color.b, 0);
        }
    }

    public void ResizeJoystickArea()
    {
        areaAvailable.x = areaAvailableRatio.x * Screen.width;
        areaAvailable.y = areaAvailableRatio.y * Screen.height;
        areaAvailable.width = areaAvailableRatio.width * Screen.width;
        areaAvailable.height = areaAvailableRatio.height * Screen.height;
    }

    void Disable()
    {
        gameObject.active = false;
    }

    /// <summary>
    /// Releases the joystick: zero output, no owner, the finger slides back to centre and
    /// hidden-when-idle textures fade out.
    /// </summary>
    void Reset()
    {
		StartCoroutine(ReturnBackThumbFingerToOrigin(timeReturnBackOrigin));	
		outputForce = 0;
		outputAngleRad = 0;
		lastFingerId = -1;
		
		if(isThumbAreaAlwaysVisible == false)
		{
        	StartCoroutine(FadeOutCoroutine(guiThumbArea, timeFadeOutThumbArea, 0));
		}

		if(isThumbFingerAlwaysVisible == false)
		{        
        	StartCoroutine(FadeOutCoroutine(guiThumbFinger, timeFadeOutThumbFinger, 0));			
		}
    }

    /// <summary>
    /// Moves the finger's pixelInset linearly to (0,0), the area centre; with an inset x of 50 over
    /// 0.2 seconds, it is 25 after 0.1 seconds.
    /// </summary>
    IEnumerator ReturnBackThumbFingerToOrigin(float timeToReturnBack)
    {
        float initialPositionX = guiThumbFinger.pixelInset.x;
        float initialPositionY = guiThumbFinger.pixelInset.y;
        float time = 0;
        while (time <= timeToReturnBack)
        {
            time = time + Time.deltaTime;
            float timePercent = Mathf.Clamp(time/timeToReturnBack, 0, 1);
            guiThumbFinger.pixelInset = new Rect(initialPositionX + (-initialPositionX)*timePercent, initialPositionY + (-initialPositionY) * timePercent,
                                                guiThumbFinger.pixelInset.width, guiThumbFinger.pixelInset.height);
            yield return new WaitForSeconds(0.01f);
        }
        yield return null;
    }

    /// <summary>
    /// Places both textures at a pixel point expressed as viewport fractions, so (480, 320) on a
    /// 960x640 screen becomes (0.5, 0.5).
    /// </summary>
    void showThumbArea(Vector2 centerPositionThumbArea)
    {
        float xUnity = centerPositionThumbArea.x / Screen.width;
        float yUnity = centerPositionThumbArea.y / Screen.height;

        transformThumbArea.position = new Vector3(xUnity, yUnity, transformThumbArea.position.z);
        transformThumbFinger.position = new Vector3(xUnity, yUnity, transformThumbFinger.position.z);

        positionInitialThumbArea = centerPositionThumbArea;
    }

    /// <summary>
    /// Derives angle and force from the finger's offset to the area centre. Atan2 takes x first, so
    /// the angle runs from straight up toward +x: up is 0, right is pi/2.
    /// </summary>
    void showThumbFinger(Vector2 touchPositionFinger)
    {
        float mag = Vector2.Distance(touchPositionFinger, positionInitialThumbArea);
        outputAngleRad = Mathf.Atan2(touchPositionFinger.x - positionInitialThumbArea.x, touchPositionFinger.y - positionInitialThumbArea.y);

        // Inside the radius each curve runs from 0 at the centre to 1 at the rim; at distance 50
        // of radius 100, Linear gives 0.5, Cubic (distance squared over radius squared) gives
        // 0.25, Exponential about 0.38.
        if (mag <= radiusThumbArea)
        {

            if (forceOutputType == OutputForceType.Linear)
                outputForce = mag / radiusThumbArea;
            else if (forceOutputType == OutputForceType.Cubic)
                outputForce = (mag * mag) / (radiusThumbArea * radiusThumbArea);
            else if (forceOutputType == OutputForceType.Exponential)
                outputForce = (Mathf.Exp(mag / radiusThumbArea) - 1) / (Mathf.Exp(1) - 1);
            else
                MonoBehaviour.print("Error - Unknown output force Type " + forceOutputType);

            // pixelInset is relative to the texture position, which is the area centre, so the raw
            // offset puts the finger under the press.
            guiThumbFinger.pixelInset = new Rect(
                    touchPositionFinger.x - positionInitialThumbArea.x, touchPositionFinger.y - positionInitialThumbArea.y,
                    guiThumbFinger.pixelInset.width, guiThumbFinger.pixelInset.height);
        }
        else
        {
            // Past the rim, force stays 1 and the finger is pinned to the circle at the same
            // angle: offset (300, 0) with radius 100 draws it at (100, 0).
            outputForce = 1;
            guiThumbFinger.pixelInset = new Rect(
            radiusThumbArea * Mathf.Sin(outputAngleRad), radiusThumbArea * Mathf.Cos(outputAngleRad),
            guiThumbFinger.pixelInset.width, guiThumbFinger.pixelInset.height);
        }
    }

    /// <summary>
    /// Interpolates alpha from its current value to the target in steps about 0.02 seconds apart;
    /// the percent is unclamped, so the final assignment sets the exact target.
    /// </summary>
    IEnumerator FadeInCoroutine(GUITexture guiTextureForFadeIn, float timeFadeIn, float alphaAfterFadeIn)
    {
        float alphaInitial = guiTextureForFadeIn.color.a;
        float time = 0;

        while (time <= timeFadeIn)
        {
            time = time + Time.deltaTime;
            float timePercent = (time / timeFadeIn);

            guiTextureForFadeIn.color = new Color(guiTextureForFadeIn.color.r, guiTextureForFadeIn.color.g, guiTextureForFadeIn.color.b,
                alphaInitial + (alphaAfterFadeIn - alphaInitial) * timePercent);

            yield return new WaitForSeconds(0.02f);
        }

        guiTextureForFadeIn.color = new Color(guiTextureForFadeIn.color.r, guiTextureForFadeIn.color.g, guiTextureForFadeIn.color.b,
                alphaAfterFadeIn);

        yield return null;
    }

    /// <summary>
    /// Mirror of the fade-in that lowers alpha toward the target, starting from whatever alpha the
    /// texture has when it begins.
    /// </summary>
    IEnumerator FadeOutCoroutine(GUITexture guiTextureForFadeOut, float timeFadeOut, float alphaAfterFadeOut)
    {
        float alphaInitial = guiTextureForFadeOut.color.a;
        float time = 0;

        while (time <= timeFadeOut)
        {
            time = time + Time.deltaTime;
            float timePercent = (time / timeFadeOut);

            guiTextureForFadeOut.color = new Color(guiTextureForFadeOut.color.r, guiTextureForFadeOut.color.g, guiTextureForFadeOut.color.b,
                alphaInitial - (alphaInitial - alphaAfterFadeOut) * timePercent);

            yield return new WaitForSeconds(0.02f);
        }

        guiTextureForFadeOut.color = new Color(guiTextureForFadeOut.color.r, guiTextureForFadeOut.color.g, guiTextureForFadeOut.color.b,
                alphaAfterFadeOut);

        yield return null;
    }



    public void ResetFieldOfView() {
		Camera.main.fov = cameraFOV;
	}

    public void ResetCamera() { 
		cameraControl.ResetCamera(cameraPivotRot);
	}

	/// <summary>
	/// Runs on a double tap: restores cameraFOV on the main camera and resets cameraControl around
	/// cameraPivotRot.
	/// </summary>
	public void ProcessDoubleClick() {
		ResetFieldOfView();
		ResetCamera();
	}

    void Update()
    {
		// Input is ignored in snap view; an active or not-yet-reset joystick is released once, and
		// the flag stops repeats.
		if (SnapView.isSnapView == true)
		{
			if(isResetPreviously == false || hasTouchOnButton == true)
			{
				Reset();
			    lastFingerId = -1;
			    hasTouchOnButton = false;
				isResetPreviously = true;
			}
			return;
		}

	    int count = Input.touchCount;
		if(count > 0)
		{
			TouchControlForJoystick();
			return;
		}

		if(Input.GetMouseButton(0))
		{
			// Cleared on every frame the button is held so that a release triggers exactly one Reset.
			isResetPreviously = false;
			hasTouchOnButton = false;				
			
			// Calculations of the touch event
			touchPositionFinger = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - touchOffset;
			// Unlike the touch path, this hit test uses the position after the offset is
			// subtracted.
			isHitOnRect = areaAvailable.Contains(touchPositionFinger);
	
			// Only the frame the button goes down counts as a tap, as a touch counts only as it begins.
			if(isHitOnRect && lastFingerId == -1 && Input.GetMouseButtonDown(0))
			{
				lastTapTime	= tapTime;
				tapTime  	= Time.time;
				moveTapTime	= Time.time;
	
				// With tapTime at -1, a first tap at 5 seconds has a gap of 6 and is single; taps
				// at 10.0 and 10.25 under the 0.3 threshold are double, and the return keeps that
				// press from claiming the joystick this frame.
				if((tapTime-lastTapTime) <= doubleTapTheshold)	
				{
					ProcessDoubleClick();
					return;
				}
			}
			if(isHitOnRect && lastFingerId == -1)
			{
				hasTouchOnButton = true;
				lastFingerId = 0;
				
				if(isThumbAreaAlwaysVisible == false)
				{
	            	StartCoroutine(FadeInCoroutine(guiThumbArea, timeFadeInThumbArea, alphaInitialThumbArea));
				}

				if(isThumbFingerAlwaysVisible == false)
				{
	            	StartCoroutine(FadeInCoroutine(guiThumbFinger, timeFadeInThumbFinger, alphaInitialThumbFinger));
				}	            	

	            // Dynamic mode recentres the area on the press; otherwise the press is measured
	            // from the fixed centre.
	            if (isDynamicLocation == true)
	                showThumbArea(touchPositionFinger);
	            else
					showThumbFinger(touchPositionFinger);
			}
			else if (lastFingerId == 0)
			{
				// The owner keeps control after leaving areaAvailable, since ownership, not the
				// rectangle, is checked here.
				hasTouchOnButton = true;				
	            showThumbFinger(touchPositionFinger);
			}
			else
			{
				Reset();
				isResetPreviously = true;
			}
		}
		else
		{
			if(isResetPreviously == false)
			{
				Reset();
				isResetPreviously = true;
			}
			else
			{
				// Do Nothing
			}
		}
    }
	private void TouchControlForJoystick() {
		int count = Input.touchCount;
		if(count > 0) 
		{
			// Only touch 0, as it begins, is checked for a double tap, and this hit test uses the
			// raw position.
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				touch = Input.GetTouch(0);
				touchPositionFinger = touch.position - touchOffset;
				isHitOnRect = areaAvailable.Contains(touch.position);
	
				if(isHitOnRect && lastFingerId == -1)
				{
					lastTapTime	= tapTime;
					tapTime  	= Time.time;
					moveTapTime = Time.time;
		
					if((tapTime-lastTapTime) <= doubleTapTheshold)	
					{
						ProcessDoubleClick();
						return;
					}
				}
			}

            isResetPreviously = false;
			hasTouchOnButton = false;				
			for(int i = 0; i < count ;i++)
			{
				// Calculations of the touch event
				touch = Input.GetTouch(i);
				touchPositionFinger = touch.position - touchOffset;
				isHitOnRect = areaAvailable.Contains(touch.position);

				// The first touch in the area while unowned claims the joystick; later touches in
				// the same pass compare against that finger.
				if(isHitOnRect && lastFingerId == -1)
				{
					hasTouchOnButton = true;
					lastFingerId = touch.fingerId;
					
					if(isThumbAreaAlwaysVisible == false)
					{
						StartCoroutine(FadeInCoroutine(guiThumbArea, timeFadeInThumbArea, alphaInitialThumbArea));
					}
	
					if(isThumbFingerAlwaysVisible == false)
					{
						StartCoroutine(FadeInCoroutine(guiThumbFinger, timeFadeInThumbFinger, alphaInitialThumbFinger));
					}	            	

		            if (isDynamicLocation == true)
		                showThumbArea(touchPositionFinger);
		            else
						showThumbFinger(touchPositionFinger);
				}
				else if (lastFingerId == touch.fingerId)
				{
					hasTouchOnButton = true;				
		            showThumbFinger(touchPositionFinger);
				}
				else if (lastFingerId == -1)
				{
					// A touch outside the area with no owner keeps the joystick reset; another
					// finger leaves the owner's joystick alone.
					Reset();
					isResetPreviously = true;
				}
			}
			
			// No touch belonged to the joystick, as when the owner lifts while other fingers stay
			// down, so it is released.
			if(hasTouchOnButton == false)
			{
				Reset();
				isResetPreviously = true;
			}
			else
			{
				// Do Nothing
			}
		}
		else
		{
			if(isResetPreviously == false)
			{
				Reset();
				isResetPreviously = true;
			}
			else
			{
				// Do Nothing
			}
		}
	}
	
	/// <summary>
	/// Backdates both tap times by 0.5 seconds so the next tap cannot be a double: after a call at
	/// 10.0, a tap at 10.1 has a gap of 0.6, over 0.3.
	/// </summary>
	public void resetDoubleClickTimer()
	{
		lastTapTime	= Time.time - 0.5f;
		tapTime  	= Time.time - 0.5f;           
	}
}
