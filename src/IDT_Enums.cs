/*
 * Groups the enum types used as settings by other components, such as the facing axis and anchor
 * for IDT_MeshQuad and the severity for IDT_Note.
 */
using UnityEngine;

public class IDT_Enums {

	public enum EMaterialInstance { INSTANCE, SHARED }	
	public enum EMeshAnchor { CENTER, TOP_LEFT, TOP_MIDDLE, TOP_RIGHT, MIDDLE_LEFT, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_MIDDLE, BOTTOM_RIGHT }	
	public enum ENoteType { NONE, INFO, WARNING, ERROR}
	public enum ERNSMapping { CONTINUOUS, SECTIONS }
	public enum ERNSRiderState { PLAYING, PAUSED, STOPPED }
	public enum EShiftChannels { TEXTURE, UV }
	public enum EUVChannel { UV, UV2 }
	public enum EWorldAxes { X_PLUS, X_MINUS, Y_PLUS, Y_MINUS, Z_PLUS, Z_MINUS }
	public enum EWorldPlanes { XY, XZ, YZ }
}
