namespace AnimationOrTween
{
/// <summary>
/// Direction that the tween should play in.
/// </summary>

public enum Direction
{
	/// <summary>
	/// Reverse and Forward are signed opposites, and Toggle is zero.
	/// </summary>
	Reverse = -1,
	Toggle	= 0,
	Forward = 1,
}

/// <summary>
/// Condition type used for "disabling" objects.
/// </summary>

public enum DisableCondition
{
	DisableAfterReverse = -1,
	DoNotDisable		= 0,
	DisableAfterForward	= 1,
};

/// <summary>
/// Condition used on "enabling" objects.
/// </summary>

public enum EnableCondition
{
	DoNothing			= 0,
	EnableThenPlay		= 1,
	IgnoreDisabledState	= 2,
}
}
