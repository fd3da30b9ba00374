using UnityEngine;

/// <summary>
/// Player input mapping system for dealing with a mouse/keyboard
/// or real-world input such as a touch device.
/// </summary>
public class PlayerActionProxy : ActionProxy
{
    public const int ZONE_L = 0;
    public const int ZONE_R = 1;
    public const int ZONE_PAUSE = 2;

    public TouchController TouchController;

    public float TouchInputWait = 0.3f;
    public bool ResetOnPause = true;
    
    private void Start()
    {
        init();
    }
    
    private void updateTouchGestures(ref Vector2 aMovement)
    {
        TouchZone tapL = TouchController.GetZone(ZONE_L);
        TouchZone tapR = TouchController.GetZone(ZONE_R);
        TouchZone tapPause = TouchController.GetZone(ZONE_PAUSE);
        
        // You have to click with both fingers to trigger blocking
        // or running, becuase one finger tap means the character
        // should strike left / right behavior.
        //
        // Punching
        //
        if (tapL.JustTapped() || tapR.JustTapped()) {
            IsPunching = true;
            mPunchWait = TouchInputWait;
            FacingDir = tapL.JustTapped() ? -1 : 1;
        }
        
        // Kicking
        //
        if (tapL.JustUniDragged() || tapR.JustUniDragged()) {
            IsKicking = true;
            mKickWait = TouchInputWait;
        }
        
        // Blocking
        //
        if (tapL.GetFingerNum() > 0 && tapR.GetFingerNum() > 0) {
            IsBlocking = true;
            mBlockWait = TouchInputWait;
        }
        
        // Running on two finger press
        //
        if (!IsInCombat && mPunchWait + mKickWait + mBlockWait <= 0 ) {
            if (tapL.JustUniPressed() || tapR.JustUniPressed()) {
                mRunDelay = TouchInputWait;
            }

            mRunDelay -= Time.smoothDeltaTime;
			
			// Character cannot run for a period after beginning a recovery move
			//
			if (mRunDelay <= 0) {
				if (tapL.GetFingerNum() > 0) {
					aMovement.x = -1;
				}
				else if (tapR.GetFingerNum() > 0) {
					aMovement.x = 1;
				}
			}
        }

        if (ResetOnPause && tapPause.JustUniPressed()) {
            Debug.Log("Loading Level");
            // The pause zone restarts the scene rather than pausing.
            Application.LoadLevelAsync("Runnable");
        }
    }
    
    private void updateKeyboardMouse(ref Vector2 aMovement)
    {
        aMovement.x = Input.GetAxis("Horizontal");
        aMovement.y = Input.GetAxis("Vertical");
        
        if (Input.GetButtonDown("Punch")) {
            IsPunching = true;
            mPunchWait = TouchInputWait;
        }
        
        if (Input.GetButtonDown("Kick")) {
            IsKicking = true;
            mKickWait = TouchInputWait;
        }
        
        if (Input.GetButton("Block")) {
            IsBlocking = true;
            mBlockWait = TouchInputWait;
        }
        
        // Special move lasts only the frame the button goes down, with no hold timer.
        IsSpecialMoving = Input.GetButtonDown("SpecialMove");
    }
    
    private void Update()
    {
        Vector2 action = Vector2.zero;
        
        if (TouchController != null && TouchController.enabled) {
            updateTouchGestures(ref action);
        } else {
            updateKeyboardMouse(ref action);
        }
        
        // Save for next frame
        Movement = action;
        
        if (action.x != 0) {
            // Analog input passes through unrounded, so FacingDir can be a fraction such as 0.4.
            FacingDir = action.x;
        }
        
        // Update gesture timers after final check
        countdownInput();
    }
    
    // Manage temporary combat states
    //
    private void countdownInput()
    {
        if (IsPunching) {
            mPunchWait -= Time.smoothDeltaTime;
            
            if (mPunchWait <= 0) {
                IsPunching = false;
            }
        }
        
        if (IsKicking) {
            mKickWait -= Time.smoothDeltaTime;
            
            if (mKickWait <= 0) {
                IsKicking = false;
            }
        }
        
        if (IsBlocking) {
            mBlockWait -= Time.smoothDeltaTime;

            if (mBlockWait <= 0) {
                IsBlocking = false;
            }
        }
    }

    private float mPunchWait = 0;
    private float mKickWait = 0;
    private float mBlockWait = 0;

    // Cannot run for a little period afer enable attack
    //
    private float mRunDelay = 0;
}
