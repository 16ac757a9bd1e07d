// The numbers are those that the native payloads carry.
public enum GPBoardTimeSpan {
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2
}
