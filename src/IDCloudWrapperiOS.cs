/// <summary>
/// Empty iOS cloud wrapper, declaring no members or behaviour.
/// </summary>
public class IDCloudWrapperiOS
{
}
