/// <summary>
/// Declares enums for checkpoint kinds, axes, item kinds, pick targets and vehicle kinds.
/// </summary>
public enum checkpointType{
	points,
	action,
	time
};

public enum direction{
	x,
	y,
	z
};

public enum itemType{
	motor,
	chassis,	
	battery,
	wheels
};

public enum pickType{
	car,
	map
};

public enum type{
	car,
	tank,
	crawler,
	drifter,
	bigfoot
};
