/// <summary>
/// WindowStyleFlags gives several names the same value, so those names compare equal; LogLevel runs
/// from Off (0) to Trace (6).
/// </summary>
public enum WindowStyleFlags : uint
{
	Value16A = 16u,
	NoFlags = 0u,
	Value64A = 64u,
	Value64B = 64u,
	Value16B = 16u,
	Value128 = 128u,
	Value32 = 32u,
	Value16C = 16u,
	Value48A = 48u,
	Value48B = 48u
}

public enum LogLevel : uint
{
	Trace = 6u,
	Verbose = 5u,
	Error = 1u,
	Debug = 4u,
	Info = 3u,
	Warning = 2u,
	Off = 0u
}
