// The numbers are those that the native payloads carry.
public enum GPCollectionType {
	GLOBAL = 0,
	FRIENDS = 1
}
