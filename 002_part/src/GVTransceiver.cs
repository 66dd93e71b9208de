/// <summary>
/// Callback signature that takes one GVPacket and returns nothing.
/// </summary>
public delegate void GVPacketReceiver(GVPacket p);
