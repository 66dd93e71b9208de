/// <summary>
/// Packet type codes that come in pairs: each CS code is even and its SC partner is one higher,
/// such as 0x0A00 and 0x0A01. The codes fall into three ranges: 0x01xx for the exception message
/// pair, 0x0Axx for connect, purchase, reward, gift and cash pairs, and 0x0Bxx for backup and
/// restore with their confirm steps.
/// </summary>
public enum GVPacketType
{
    PG_CS_GET_EXCEPTION_MESSAGE = 0x0104,
    PG_SC_GET_EXCEPTION_MESSAGE = 0x0105,

    PG_CS_CONNECT = 0x0A00,
    PG_SC_CONNECT = 0x0A01,

    PG_CS_BUY_ITEM_ANDROID_REQUEST_V4 = 0x0A02,
    PG_SC_BUY_ITEM_ANDROID_REQUEST_V4 = 0x0A03,

    PG_CS_BUY_ITEM_ANDROID_RESULT_V4 = 0x0A04,
    PG_SC_BUY_ITEM_ANDROID_RESULT_V4 = 0x0A05,

    PG_CS_PLUS_REWARD = 0x0A06,
    PG_SC_PLUS_REWARD = 0x0A07,

    PG_CS_REQUEST_GIFT_V4 = 0x0A08,
    PG_SC_REQUEST_GIFT_V4 = 0x0A09,

    PG_CS_CASH_INCREASE_DECREASE = 0x0A0A,
    PG_SC_CASH_INCREASE_DECREASE = 0x0A0B,

    PG_CS_BUY_ITEM_REG_V4 = 0x0A0C,
    PG_SC_BUY_ITEM_REG_V4 = 0x0A0D,

    PG_CS_BACKUP = 0x0B00,
    PG_SC_BACKUP = 0x0B01,

    PG_CS_BACKUP_CONFIRM = 0x0B02,
    PG_SC_BACKUP_CONFIRM = 0x0B03,

    PG_CS_RESTORE = 0x0B04,
    PG_SC_RESTORE = 0x0B05,

    PG_CS_RESTORE_CONFIRM = 0x0B06,
    PG_SC_RESTORE_CONFIRM = 0x0B07,
}
