// Stand-in for the NGUI package (UI widgets): the names of the NGUI events that can start an
// animation or tween.
namespace AnimationOrTween
{
	/// <summary>
	/// NGUI event; its name is the message name.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
	}
}
