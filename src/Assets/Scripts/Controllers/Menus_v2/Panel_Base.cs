/*
 * Base for menu panels that provides show and hide, optionally in a direction. When a
 * UIRectAnimator is attached, animated transitions are passed to it. Otherwise, and for every
 * non-animated call, the GameObject is simply activated or deactivated. The animator calls back
 * into PanelShown and PanelHidden when a transition ends, and PanelHidden is what finally
 * deactivates an animated panel. HideAndShow variants chain to the next panel through the
 * PanelController2 singleton.
 */
using UnityEngine;
using UnityEngine.UI;

// all menu panels inherit from the menu panel class
// allows for easy inheritance of shared behavior
[ExecuteInEditMode]
public class Panel_Base : MonoBehaviour 
{
	// panel components - set on init
	private RectTransform _rect;
	// used by UI Rect Animator script
	private UIRectAnimator _rectAnimator;
	
	public enum TransitionDirections {Left, Right, Top, Bottom};
	
	/// <summary>
	/// ExecuteInEditMode makes this Awake run in the editor as well, so the components are cached
	/// there too.
	/// </summary>
	void Awake() 
	{
		CheckAndInit();
	}

	void Start() 
	{

	}
	
	void OnEnable()
	{

	}
	
	/// <summary>
	/// Keyed only on _rect, so the animator reference is fetched together with the RectTransform
	/// and not looked up again once _rect is set.
	/// </summary>
	private void CheckAndInit()
	{
		if(_rect == null)
		{
			_rect = GetComponent<RectTransform>();
			_rectAnimator = GetComponent<UIRectAnimator>();
		}
	} // check and init

	public virtual void ShowPanel()
	{
		ShowPanel(true);
	}

	/// <summary>
	/// A null direction lets the animator use whatever it does by default. zeroOrigin is always
	/// true here.
	/// </summary>
	public virtual void ShowPanel(bool animate)
	{
		ShowPanel(null, animate, true);    
	}

	public virtual void ShowPanelLeft()
	{
		ShowPanel("Left");
	}

	public virtual void ShowPanelRight()
	{
		ShowPanel("Right");
	}

	public virtual void ShowPanelTop()
	{
		ShowPanel("Top");
	}

	public virtual void ShowPanelBottom()
	{
		ShowPanel("Bottom");
	}

	public virtual void ShowPanel(string direction)
	{
		ShowPanel(direction, true);
	} // show panel

	/// <summary>
	/// When an animator is present, activation is left to StartEntranceAnimation. Non-animated
	/// shows may first reset anchoredPosition to zero so a panel left off-screen by an earlier exit
	/// appears in place. In every case the background update runs afterwards.
	/// </summary>
	public virtual void ShowPanel(string direction, bool animate, bool zeroOrigin = true)
	{
		CheckAndInit();

        if (animate)
        {
            if (_rectAnimator)
            {
                _rectAnimator.StartEntranceAnimation(direction);
            }
            else
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            if (	zeroOrigin)
            {
				GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			}
            
            gameObject.SetActive(true);
        }
        
		UpdateGlobalBackground();
    }
    
    ////////// Hide Methods

	 public virtual void HidePanel()
	{
		HidePanel(true);
	}

	public virtual void HidePanel(bool animate)
	{
		HidePanel(null, animate);    
	}

	public virtual void HidePanelLeft()
	{
		HidePanel("Left");
	}

	public virtual void HidePanelRight()
	{
		HidePanel("Right");
	}

	public virtual void HidePanelTop()
	{
		HidePanel("Top");
	}

	public virtual void HidePanelBottom()
	{
		HidePanel("Bottom");
	}
	
	public virtual void HidePanel(string direction)
	{
		HidePanel(direction, true);
	} // hide panel

	public virtual void HidePanelNoAnimation(string direction)
	{
		HidePanel(direction, false);
	} // hide panel

	/// <summary>
	/// With an animator, the panel stays active until the animation calls PanelHidden. Without one,
	/// or when animate is false, it is deactivated immediately.
	/// </summary>
	public virtual void HidePanel(string direction, bool animate)
	{
        if (animate)
        {
            if (_rectAnimator)
            {
                _rectAnimator.StartExitAnimation(direction);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    } // hide panel
	
	public virtual void HideAndShow(Panel_Base nextPanel)
	{
		HidePanel();
		nextPanel.ShowPanel();
	}

	/// <summary>
	/// The current panel exits with its default animation, and the named panel is shown through the
	/// controller, also animated.
	/// </summary>
	public virtual void HideAndShow(string nextPanel)
	{
		HidePanel();
		PanelController2.Instance.ShowPanel(nextPanel);
	}

	public virtual void HideAndShowLeft(string nextPanel)
	{
		HideAndShowWithDirection(nextPanel, "Left");
	}

	public virtual void HideAndShowRight(string nextPanel)
	{
		HideAndShowWithDirection(nextPanel, "Right");
	}

	public virtual void HideAndShowTop(string nextPanel)
	{
		HideAndShowWithDirection(nextPanel, "Top");
	}

	public virtual void HideAndShowBottom(string nextPanel)
	{
		HideAndShowWithDirection(nextPanel, "Bottom");
	}

	/// <summary>
	/// The next panel enters from the opposite side. For example, "Left" hides this panel toward
	/// the left and shows the next from "Right". Unrecognized strings map to null, so the next
	/// panel gets a null direction.
	/// </summary>
	public virtual void HideAndShowWithDirection(string nextPanel, string direction)
	{
		HidePanel(direction);
		PanelController2.Instance.ShowPanelWithDirection(nextPanel, OppositeDirection(direction));	
	}

	// for hiding panels, get opposite of enter direction
	private string OppositeDirection(string dir)
	{
		switch(dir)
		{
			case "Left":
			{
				return "Right";
			}
			case "Right":
			{
				return "Left";
			}
			case "Top":
			{
				return "Bottom";
			}
			case "Bottom":
			{
				return "Top";
			}
			default:
			{
				return null;
			}
		}
	}
	
	// animation controller calls these functions when animations finish
	public virtual void PanelShown()
	{
		
	}

	// turn off panel when animation finishes
	public virtual void PanelHidden()
	{
		gameObject.SetActive(false);
	} // hide rect


	// one background component at a time necessary
	void UpdateGlobalBackground()
	{
		gameObject.SendMessage("UpdateBackground", SendMessageOptions.DontRequireReceiver);
	}

	UIRectAnimator RectAnimator()
	{
		UIRectAnimator rAnimator = GetComponent<UIRectAnimator>();
		if(rAnimator)
		{
			return rAnimator;
		}
		return null;
	}
	
} // menu base class
