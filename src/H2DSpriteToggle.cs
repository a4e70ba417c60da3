/*
 * Swaps a SpriteRenderer between two sprites to match an On/Off state. Start applies the
 * serialized state, so the renderer shows the right sprite from the first frame.
 */
using UnityEngine;

[AddComponentMenu( "H2D/Sprite/Sprite Toggle" )]
public class H2DSpriteToggle : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
	public Sprite onState;
	public Sprite offState;
	public ToggleStatus state;
	
	public enum ToggleStatus
	{
		Off = 0,
		On
	}
	
	void Start()
	{
		SetState(state);
	}
	
	public void ToggleState()
	{
		if(state == ToggleStatus.On)
		{
			state = ToggleStatus.Off;
			spriteRenderer.sprite = offState;
		}
		else
		{
			state = ToggleStatus.On;
			spriteRenderer.sprite = onState;
		}
	}
	
	public void SetState(ToggleStatus status)
	{
		state = status;
		// Any value other than On shows offState.
		spriteRenderer.sprite = state == ToggleStatus.On ? onState : offState;
	}
}
