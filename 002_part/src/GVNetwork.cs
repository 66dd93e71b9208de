/*
 * Sends purchase records to a TCP log server and dispatches the server's replies by packet type. A
 * purchase call first connects, which also starts an asynchronous read loop. It then sends a
 * connect message with device details and the last saved buy sequence, and stores the matching
 * purchase message in the procedure delegate. When the connect reply arrives with ack 1, the
 * delegate sends that purchase message; its reply handler records or clears the buy sequence and
 * closes the connection. For the Olleh client OS, payloads are Base64-encoded and whole frames get
 * a flag byte in front and three fixed bytes at the end.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public class GVNetwork : MonoBehaviour
{
    const byte ENCODE_FLAG = 0x02;
    /// <summary>
    /// The IP getter reads this flag to choose TEST_IP over COMMERCIAL_IP; while it is false,
    /// connections go to the commercial host.
    /// </summary>
    bool TestServerConnection = false;
    public string COMMERCIAL_IP = "live.purchaselog.example";
    private string TEST_IP = "test.purchaselog.example";
    
    public string IP
    {
        get { return (TestServerConnection) ? (TEST_IP) : (COMMERCIAL_IP); }
    }
    TcpClient client = null;
    /// <summary>
    /// Awake overwrites this static with each instance, so it refers to the instance that woke most
    /// recently.
    /// </summary>
    public static GVNetwork _net = null;
    void Awake()
    {
        _net = this;
        init();
    }

    /// <summary>
    /// Maps each incoming packet type to its handler. The receive callback stops reading when a
    /// type has no entry here.
    /// </summary>
    Dictionary<GVPacketType, GVPacketReceiver> GVPacketProcessTable = new Dictionary<GVPacketType, GVPacketReceiver>();
    Dictionary<eClientOS, int> Port = new Dictionary<eClientOS, int>();

    public int PORT
    {
        // Throws KeyNotFoundException for a client OS that init did not add. Both callers read it
        // inside a try block, so the failure is only logged.
        get { return Port[TitleScript.clientOS]; }
    }

    /// <summary>
    /// Setting this marks the value dirty instead of saving it. The setter is called from the
    /// receive callback, which runs outside Unity's main thread, so PlayerPrefs is written later in
    /// Update.
    /// </summary>
    int buySeq
    {
        set
        {
            savedBuySeq = value;
            bSaveRequire = true;
        }
        get
        {
            return savedBuySeq;
        }
    }

    void Update()
    {
        if(bSaveRequire)
        {
            bSaveRequire = false;
            // Stores the buy sequence under "buyseq" on the main thread, at most once per frame
            // however many times it changed.
            PlayerPrefs.SetInt("buyseq", savedBuySeq);
            PlayerPrefs.Save();
        }
    }

    void init()
    {
        // Dictionary.Add throws on a duplicate key, so init must run only once per instance; Awake
        // is its one caller.
        GVPacketProcessTable.Add(GVPacketType.PG_SC_GET_EXCEPTION_MESSAGE, new GVPacketReceiver(PG_SC_GET_EXCEPTION_MESSAGE));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_CONNECT, new GVPacketReceiver(PG_SC_CONNECT));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_BUY_ITEM_ANDROID_REQUEST_V4, new GVPacketReceiver(PG_SC_BUY_ITEM_ANDROID_REQUEST_V4));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_BUY_ITEM_ANDROID_RESULT_V4, new GVPacketReceiver(PG_SC_BUY_ITEM_ANDROID_RESULT_V4));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_PLUS_REWARD, new GVPacketReceiver(PG_SC_PLUS_REWARD));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_REQUEST_GIFT_V4, new GVPacketReceiver(PG_SC_REQUEST_GIFT_V4));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_CASH_INCREASE_DECREASE, new GVPacketReceiver(PG_SC_CASH_INCREASE_DECREASE));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_BUY_ITEM_REG_V4, new GVPacketReceiver(PG_SC_BUY_ITEM_REG_V4));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_BACKUP, new GVPacketReceiver(PG_SC_BACKUP));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_BACKUP_CONFIRM, new GVPacketReceiver(PG_SC_BACKUP_CONFIRM));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_RESTORE, new GVPacketReceiver(PG_SC_RESTORE));
        GVPacketProcessTable.Add(GVPacketType.PG_SC_RESTORE_CONFIRM, new GVPacketReceiver(PG_SC_RESTORE_CONFIRM));

        Port.Add(eClientOS.eClientOS_iOS, 10110);
        Port.Add(eClientOS.eClientOS_Android_Google, 10111);
        Port.Add(eClientOS.eClientOS_Android_Olleh, 10112);
        Port.Add(eClientOS.eClientOS_Android_OZ, 10113);
        Port.Add(eClientOS.eClientOS_Android_TStore, 10114);
    }

    public void GVClientConnect()
    {
		try
		{
		    Debug.Log("Connect to RalraTia Log server.. " + IP + " : " + PORT);
		    // This constructor connects synchronously. If it throws, client keeps its earlier
		    // value, and the GVSendData call that ConnectSend makes next fails inside its own try
		    // block.
		    client = new TcpClient(IP, PORT);
		    // Starts the read loop before any request is sent, so the connect reply has a pending
		    // read to land in.
		    GVReceive();
		}
        catch (Exception e)
        {
            Debug.Log("GVClientConnect exception : " + e.Message);
        }
    }

    public void GVSendData( GVPacket p )
    {
		try
		{
            GVPacket sendPacket = new GVPacket();

            
            // The length prefix depends on the OS: for a 100-byte packet, Olleh writes 98 and
            // every other OS writes 102.
            int len = TitleScript.clientOS == eClientOS.eClientOS_Android_Olleh ? p.PacketLen - 2 : p.PacketLen + 2;
            sendPacket.WriteShort( (short)len );
            sendPacket.AddPacket(p);

            Debug.Log("Send " + p.TYPE().ToString());
            // For Olleh this rewrites sendPacket's buffer and length in place, so the BeginWrite
            // below sends the framed bytes.
            AttachChunkToEncodedPacket(ref sendPacket);
            
            // Rewinds the caller's packet after its bytes have been copied into sendPacket.
            p.Position = 0;

			NetworkStream stream = client.GetStream();
			// The write completes asynchronously, and GVSend ends it. Errors raised during the
			// write reach GVSend, not the catch below.
			stream.BeginWrite(sendPacket.Buffer, 0, sendPacket.PacketLen, new AsyncCallback(GVSend), stream);
		}
		catch (Exception e)
		{
			Debug.Log("GVSendData Exception : " + e.Message);
		}
    }

    void GVSend( IAsyncResult ar )
    {
		try
		{
			NetworkStream stream = ar.AsyncState as NetworkStream;
			stream.EndWrite(ar);
		}
		catch (Exception e)
		{
			Debug.Log("GVSend Exception : " + e.ToString());
		}
    }

    void GVReceive()
    {
		try
		{
			NetworkStream stream = client.GetStream();
		    GVPacket newPacket = new GVPacket();
		    // Each read uses a fresh GVPacket as the async state, so the callback gets both the
		    // buffer and its position counters.
		    stream.BeginRead(newPacket.Buffer, 0, newPacket.Buffer.Length, new AsyncCallback(GVReceiveCallback), newPacket);
		}
		catch (Exception e)
		{
			Debug.Log("GVReceive Exception : " + e.Message);
		}
    }


    private void GVReceiveCallback(IAsyncResult ar)
    {
        GVPacket newPacket = ar.AsyncState as GVPacket;

        try
        {
			NetworkStream stream = client.GetStream();
			int sz = stream.EndRead(ar);
            
            int write_index = 0;
            int remain_size = newPacket.Buffer.Length;
            int flagSize = 0;

			if (sz > 0)
			{
                // Frame length comes from the first read of a packet that returns at least 2
                // bytes. If the first byte equals ENCODE_FLAG, the Int16 length is read one byte
                // later, in machine byte order.
                if(newPacket.Position == 0 && (newPacket.Position + sz) >= 2 )
                {
                    if (newPacket.Buffer[0] == ENCODE_FLAG)
                        flagSize = 1;
                    newPacket.PacketLen = BitConverter.ToInt16(newPacket.Buffer, flagSize);
                }

                // Position counts every byte received for this packet, including any flag byte.
                newPacket.Position += (short)sz;
                

                if (newPacket.Position >= newPacket.PacketLen)
                {
                    // A length below 2, or one that with the flag byte would exceed the buffer, is
                    // logged and no further read is issued, which ends the receive loop.
                    if (newPacket.PacketLen < 2 || flagSize + newPacket.PacketLen > newPacket.Buffer.Length)
                    {
                        Debug.Log("GVReceive invalid packet length : " + newPacket.PacketLen);
                        return;
                    }

                    // Skips the flag byte and the 2-byte length. The handler's packet starts at
                    // the type field and holds PacketLen - 2 bytes, so ReadShort returns the type
                    // first.
                    GVPacket retPacket = new GVPacket(newPacket.Buffer, flagSize + 2, newPacket.PacketLen - 2);
                    GVPacketType rType = (GVPacketType)retPacket.ReadShort();

                    // For an unregistered type the method returns before BeginRead, so no more
                    // packets are received on this connection.
                    if (GVPacketProcessTable.ContainsKey(rType) == false)
                        return;

                    GVPacketProcessTable[rType](retPacket);

                    // Clears the receive packet after dispatch so the next frame's length is
                    // parsed from a position of zero.
                    newPacket.Reset();                    
                }
				// Reissues the read after every non-empty chunk. If a handler has closed the
				// client, this call throws, and the catch blocks below end the loop. A read of
				// zero bytes skips this, which also stops receiving.
				stream.BeginRead(newPacket.Buffer, write_index, remain_size, new AsyncCallback(GVReceiveCallback), newPacket);
			}
        }
        catch (ObjectDisposedException e)
        {
            // Reached when the stream is used after the client has been closed, for example by a
            // reply handler.
            Debug.Log("GVReceive Disposed " + e.Message);
        }
        catch (Exception e)
        {
            Debug.Log("GVReceive Exception : " + e.ToString());
        }
    }

    public void GVClientClose()
    {
        client.Close();
        Debug.Log("GVNetwork Client Close...");
    }
    
    #region Register Regulation

    stGVCMRegItem mRegItem = new stGVCMRegItem();
    stGVCMAndroidResult mResult = new stGVCMAndroidResult();
    /// <summary>
    /// Holds the message to send once the server accepts the connect. GVRegisterBuyItem and
    /// GVResultBuyItem set it after ConnectSend returns, and PG_SC_CONNECT calls whatever it holds
    /// when the reply is handled.
    /// </summary>
    PlatformProcedure procedure = null;

    void ConnectSend()
    {
        // Connects and starts receiving before the connect message is sent. If the connection
        // failed, the send below fails and is logged.
        GVClientConnect();
        stGVCMConnect cmConnect = new stGVCMConnect();
        cmConnect.UUID = UnityToAndroid.getUUID();
        cmConnect.UDID = UnityToAndroid.getUDID();
        cmConnect.phone_number = UnityToAndroid.getPhoneNumber();
        cmConnect.model = UnityToAndroid.getPhoneModel();
        Debug.Log("!!!!!!!!!!!!!! infos : " + cmConnect.UUID + " / " + cmConnect.UDID + " / " + cmConnect.phone_number + " / " + cmConnect.model);
        cmConnect.sale_code = 14;
        // A client OS not listed here leaves company_code at its default of 0.
        switch (TitleScript.clientOS)
        {
            case eClientOS.eClientOS_Android_TStore:
                    cmConnect.company_code = 1;
                break;
            case eClientOS.eClientOS_Android_Olleh:
                    cmConnect.company_code = 2;
                break;
            case eClientOS.eClientOS_Android_OZ:
                    cmConnect.company_code = 3;
                break;
            case eClientOS.eClientOS_iOS:
                    cmConnect.company_code = 4;
                break;
            case eClientOS.eClientOS_Android_Google:
                    cmConnect.company_code = 5;
                break;
        }
        cmConnect.app_ver = TitleScript.presentVer;
        cmConnect.gid = 11614;
        // Sends the persisted sequence from the last purchase request, or 0 once a result has been
        // acknowledged.
        cmConnect.last_buy_seq = buySeq;


        GVPacket sendPacket = new GVPacket(GVPacketType.PG_CS_CONNECT);
        cmConnect.Write(ref sendPacket);

        GVSendData(sendPacket);
    }

    public void GVRegisterBuyItem(string eng_name, string pid, int price, int amount)
    {
        // The purchase fields are staged in mRegItem and sent later by the procedure, after the
        // server acks the connect.
        ConnectSend();


        mRegItem.item_type = 1;
        mRegItem.item_name = eng_name;
        mRegItem.item_paycode = pid;
        mRegItem.item_price = price;
        mRegItem.item_amount = amount;
        mRegItem.lv_stage = "0";
        mRegItem.cur_slot = 0;


        // On Google the item is sent as a registration packet. Other stores send it as a request
        // and get back a buy sequence that GVResultBuyItem reports later.
        if (TitleScript.clientOS == eClientOS.eClientOS_Android_Google)
        {
            procedure = new PlatformProcedure(GlobalRegister);
        }
        else
        {
            procedure = new PlatformProcedure(TelecomRequest);
        }
    }

    public void GVResultBuyItem(int result, int errCode, int subCode)
    {
        ConnectSend();
        mResult.buy_seq = buySeq;
        mResult.result = (byte)result;
        // On success (result 1) the sub error code is forced to 0; otherwise subCode is passed
        // through.
        if (result == 1)
        {
            mResult.err_code = errCode;
            mResult.sub_err_code = 0;
        }
        else
        {
            mResult.err_code = errCode;
            mResult.sub_err_code = subCode;
        }
        procedure = new PlatformProcedure(TelecomResult);
    }
    #endregion

    #region GVPacket Receive

    public void PG_SC_GET_EXCEPTION_MESSAGE(GVPacket p)
    {

    }

    public void PG_SC_CONNECT(GVPacket p)
    {
        stGVSMConnect smConnect = new stGVSMConnect();
        smConnect.Read(ref p);
        Debug.Log("PG_SC_CONNECT  " + smConnect.ack + "  cash " + smConnect.cur_cash_1);

        // Any ack other than 1 leaves the staged purchase unsent, and the connection stays open.
        if (smConnect.ack == 1)
            procedure();


    }

    public void PG_SC_BUY_ITEM_ANDROID_REQUEST_V4(GVPacket p)
    {
        stGVSMAndroidRequest smAndrReg = new stGVSMAndroidRequest();
        smAndrReg.Read(ref p);
        // Saves the server's transaction sequence through the buySeq setter, so it is persisted
        // next frame and sent in later connect messages.
        buySeq = smAndrReg.buy_seq;
        
        Debug.Log("PG_SC_BUY_ITEM_ANDROID_REQUEST_V4  " + smAndrReg.ack + "  seq " + smAndrReg.buy_seq);
        GVClientClose();
    }

    public void PG_SC_BUY_ITEM_ANDROID_RESULT_V4(GVPacket p)
    {
        stGVSMAndroidResult smAndrReg = new stGVSMAndroidResult();
        smAndrReg.Read(ref p);
        // Clears the saved sequence once the result has been acknowledged.
        buySeq = 0;
        Debug.Log("PG_SC_BUY_ITEM_ANDROID_RESULT_V4  " + smAndrReg.ack + "  cash " + smAndrReg.cur_cash_1);
        GVClientClose();
    }

    /// <summary>
    /// This and the other empty handlers are registered so that packets of their types are consumed
    /// and the read loop keeps running.
    /// </summary>
    void PG_SC_PLUS_REWARD(GVPacket p)
    {
        

    }

    void PG_SC_REQUEST_GIFT_V4(GVPacket p)
    {
        

    }

    void PG_SC_CASH_INCREASE_DECREASE(GVPacket p)
    {


    }

    void PG_SC_BUY_ITEM_REG_V4(GVPacket p)
    {
        stGVSMRegItem smRegItem = new stGVSMRegItem();
        smRegItem.Read(ref p);
        Debug.Log("PG_SC_BUY_ITEM_REG_V4  " + smRegItem.ack + "  cash " + smRegItem.cur_cash_1);
        GVClientClose();
    }

    void PG_SC_BACKUP(GVPacket p)
    {

    }

    void PG_SC_BACKUP_CONFIRM(GVPacket p)
    {

    }

    void PG_SC_RESTORE(GVPacket p)
    {

    }

    void PG_SC_RESTORE_CONFIRM(GVPacket p)
    {

    }
    #endregion


    /// <summary>
    /// 패킷 변환후 종료 바이트 추가
    /// </summary>
    void AttachChunkToEncodedPacket(ref GVPacket encodedPac)
    {
        // Other client OSes send the frame exactly as GVSendData built it.
        if (TitleScript.clientOS != eClientOS.eClientOS_Android_Olleh)
            return;

        
        // A 102-byte frame becomes 106 bytes: the flag at index 0, the frame at 1 to 102, and the
        // three fixed bytes at 103 to 105.
        byte[] pacBuf = new byte[encodedPac.PacketLen + 4];
        pacBuf[0] = ENCODE_FLAG;
        Array.Copy(encodedPac.Buffer, 0, pacBuf, 1, encodedPac.PacketLen);

        int index = encodedPac.PacketLen + 1;
        pacBuf[index++] = 0x03;
        pacBuf[index++] = 0x03;
        pacBuf[index++] = 0x04;

        // Copies back into the packet's existing buffer, which must hold PacketLen + 4 bytes for
        // the copy to succeed.
        Array.Copy(pacBuf, encodedPac.Buffer, index);
        encodedPac.PacketLen = (short)index;
    }

    bool bSaveRequire = false;
    int savedBuySeq = 0;


    /// <summary>
    /// Sent for non-Google stores once PG_SC_CONNECT acks. The reply is handled by
    /// PG_SC_BUY_ITEM_ANDROID_REQUEST_V4.
    /// </summary>
    void TelecomRequest()
    {
        GVPacket sndPk = new GVPacket(GVPacketType.PG_CS_BUY_ITEM_ANDROID_REQUEST_V4);

        mRegItem.Write(ref sndPk);

        GVSendData(sndPk);
    }

    void TelecomResult()
    {
        GVPacket sndPk = new GVPacket(GVPacketType.PG_CS_BUY_ITEM_ANDROID_RESULT_V4);

        mResult.Write(ref sndPk);
        
        GVSendData(sndPk);
    }

    /// <summary>
    /// Sent for Google once connected. Its reply is handled by PG_SC_BUY_ITEM_REG_V4.
    /// </summary>
    void GlobalRegister()
    {
        GVPacket sndPk = new GVPacket(GVPacketType.PG_CS_BUY_ITEM_REG_V4);
        
        mRegItem.Write(ref sndPk);
        
        GVSendData(sndPk);
    }
}

public class EncodePack
{
    public EncodePack()
    {
    }

    public virtual void Read(ref GVPacket p)
    { }
    public virtual void Write(ref GVPacket p)
    { }

    public virtual void Encode(ref GVPacket dest, GVPacket src)
    {
        // Non-Olleh payloads are appended unchanged. For Olleh, the first PacketLen bytes are sent
        // as Base64 text, which grows by 4 bytes per 3 input bytes, so a 242-byte payload becomes
        // 324 ASCII bytes.
        if (TitleScript.clientOS != eClientOS.eClientOS_Android_Olleh)
            dest.AddPacket(src);
        else
        {
            byte[] byteBuffer = new byte[src.PacketLen];
            Array.Copy(src.Buffer, byteBuffer, src.PacketLen);
            string convertStr = System.Convert.ToBase64String(byteBuffer);

            byteBuffer = Encoding.ASCII.GetBytes(convertStr);
            dest.Write(byteBuffer);
        }
    }
}


/************************************************************************/
/* CG_CONNECT                                                           */
/************************************************************************/
public class stGVCMConnect : EncodePack
{
    public string UUID;
    public string phone_number;
    public string UDID;
    public string model;
    public string app_ver;

    public byte sale_code;
    public byte company_code;

    public int gid;
    public int last_buy_seq;
    public stGVCMConnect()
    {
    }

    /// <summary>
    /// The fields go into a scratch packet first so that Encode can Base64 the whole body at once
    /// for Olleh. Field order and fixed string widths must match what the server reads.
    /// </summary>
    override public void Write(ref GVPacket t)
    {
        GVPacket sendPacket = new GVPacket();

        sendPacket.WriteString(UUID, 64);
        sendPacket.WriteString(phone_number, 64);
        sendPacket.WriteString(UDID, 64);
        sendPacket.WriteString(model, 30);
        sendPacket.WriteString(app_ver, 10);
        sendPacket.WriteByte(sale_code);
        sendPacket.WriteByte(company_code);
        sendPacket.WriteInt(gid);
        sendPacket.WriteInt(last_buy_seq);
        
        Encode(ref t, sendPacket);
    }
}

/************************************************************************/
/* GC_CONNECT                                                           */
/************************************************************************/
public class stGVSMConnect : EncodePack
{
    public byte ack;
    public int cur_cash_1;
    public int cur_cash_2;
    public int cur_cash_3;

    public stGVSMConnect()
    {
    }

    /// <summary>
    /// Reads one ack byte and then three ints, in order. Reordering these calls would misalign
    /// every field after it.
    /// </summary>
    override public void Read(ref GVPacket p)
    {
        ack = p.ReadByte();
        cur_cash_1 = p.ReadInt();
        cur_cash_2 = p.ReadInt();
        cur_cash_3 = p.ReadInt();
    }

}


/************************************************************************/
/* CG_BUY_ITEM_REQUEST_V4                                                           */
/************************************************************************/
public class stGVCMRegItem : EncodePack
{
    public byte item_type;
    public string item_name;
    public string item_paycode;
    public int item_price;
    public int item_amount;
    public string lv_stage;
    public int cur_slot;

    override public void Write(ref GVPacket t)
    {
        GVPacket sendPacket = new GVPacket();

        sendPacket.WriteByte(item_type);
        sendPacket.WriteString(item_name, 40);
        sendPacket.WriteString(item_paycode, 12);
        sendPacket.WriteInt(item_price);
        sendPacket.WriteInt(item_amount);
        sendPacket.WriteString(lv_stage, 20);
        sendPacket.WriteInt(cur_slot);

        Encode(ref t, sendPacket);
    }
}

/************************************************************************/
/* GC_BUY_ITEM_REQUEST_V4                                                  */
/************************************************************************/
public class stGVSMRegItem : EncodePack
{
    public byte ack;
    public int cur_cash_1;
    public int cur_cash_2;
    public int cur_cash_3;

    public stGVSMRegItem()
    {
    }

    override public void Read(ref GVPacket p)
    {
        ack = p.ReadByte();
        cur_cash_1 = p.ReadInt();
        cur_cash_2 = p.ReadInt();
        cur_cash_3 = p.ReadInt();
    }
}

/************************************************************************/
/* CG_BUY_ITEM_ANDROID_REQUEST_V4                                                           */
/************************************************************************/
public class stGVCMAndroidRequest : EncodePack
{
    public byte item_type;
    public string item_name;
    public string item_paycode;
    public int item_price;
    public int item_amount;
    public string lv_stage;
    public int cur_slot;

    /// <summary>
    /// Writes the same field layout as stGVCMRegItem.
    /// </summary>
    override public void Write(ref GVPacket t)
    {
        GVPacket sendPacket = new GVPacket();

        sendPacket.WriteByte(item_type);
        sendPacket.WriteString(item_name, 40);
        sendPacket.WriteString(item_paycode, 12);
        sendPacket.WriteInt(item_price);
        sendPacket.WriteInt(item_amount);
        sendPacket.WriteString(lv_stage, 20);
        sendPacket.WriteInt(cur_slot);

        Encode(ref t, sendPacket);
    }
}

/************************************************************************/
/* GC_BUY_ITEM_ANDROID_REQUEST_V4                                                  */
/************************************************************************/
public class stGVSMAndroidRequest : EncodePack
{
    public byte ack;
    public int buy_seq;  // (TGS 구매 트랜잭션 ID)

    public stGVSMAndroidRequest()
    {
    }

    override public void Read(ref GVPacket p)
    {
        ack = p.ReadByte();
        buy_seq = p.ReadInt();
    }
}

/************************************************************************/
/* CG_BUY_ITEM_ANDROID_RESULT_V4                                                  */
/************************************************************************/
public class stGVCMAndroidResult : EncodePack
{
    public int buy_seq;
    public byte result;
    public int err_code;
    public int sub_err_code;

    override public void Write(ref GVPacket t)
    {
        GVPacket sendPacket = new GVPacket();
        sendPacket.WriteInt(buy_seq);
        sendPacket.WriteByte(result);
        sendPacket.WriteInt(err_code);
        sendPacket.WriteInt(sub_err_code);
        Encode(ref t, sendPacket);
    }

    /// <summary>
    /// This hides the base Read rather than overriding it. Both bodies are empty, so reading this
    /// message consumes no bytes.
    /// </summary>
    public new void Read(ref GVPacket p)
    {
    }
}

/************************************************************************/
/* GC_BUY_ITEM_ANDROID_RESULT_V4                                                  */
/************************************************************************/
public class stGVSMAndroidResult : EncodePack
{
    public byte ack;
    public int cur_cash_1;
    public int cur_cash_2;
    public int cur_cash_3;

    public stGVSMAndroidResult()
    {
    }

    public override void Read(ref GVPacket p)
    {
        ack = p.ReadByte();
        cur_cash_1 = p.ReadInt();
        cur_cash_2 = p.ReadInt();
        cur_cash_3 = p.ReadInt();
    }
}
