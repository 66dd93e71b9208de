/*
 * Keeps one TCP connection to the game server and turns its byte stream into typed packets that
 * update shared game state and UI. Socket callbacks run off the main thread: ReceiveComplete
 * splits the length-prefixed stream into packets on recvQue, while SendData frames outgoing
 * packets onto sendQue. Update drains at most one of each per frame, so every handler runs on the
 * main thread. Handlers are found by packet type in PacketProcessTable, which Init fills. The
 * first connection asks for a server list; that reply switches to login mode and closes the
 * socket, so the next Connect logs in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Net.Sockets;
using iGUI;

/// <summary>
/// Unity component. Init must run once before packets arrive, because Update only logs and drops a
/// packet whose type has no registered handler.
/// </summary>
public class FMNetwork : MonoBehaviour
{
    Socket sock;
    /// <summary>
    /// Receive buffer. Socket reads land at offset readBytes, and complete frames are always cut
    /// from offset 0. Its 8192-byte length is also the largest frame ReceiveComplete accepts.
    /// </summary>
    byte[] recvBuffer = new byte[8192];          // <- Recv Function message buffer
    /// <summary>
    /// Scratch space for moving the leftover bytes of a partial frame back to the start of
    /// recvBuffer after a whole frame has been cut off.
    /// </summary>
    byte[] tempBuffer = new byte[8192];          // <- Temporary Buffer for Merge
    /// <summary>
    /// Number of valid bytes at the front of recvBuffer. ReceiveComplete adds each read to it and
    /// subtracts each frame it consumes.
    /// </summary>
    int readBytes;
    /// <summary>
    /// Endpoint that retryConnect reuses. It starts from the static defaults and every Connect call
    /// overwrites it, so a retry goes to whichever server was last chosen.
    /// </summary>
    private string lastConnectedIP = destIP;
    private int lastConnectedPort = destPort;
    /// <summary>
    /// Default endpoint. It is public and static, so other scripts can read or replace it before a
    /// connection is made.
    /// </summary>
    public static string destIP = "203.0.113.10";
    public static int destPort = 13000;
    public iGUILoadingIndicator connectingProg;
    public iGUIRoot root;
    UserInfoScript user;
    /// <summary>
    /// Shared through setBusy and across instances. True means a request is waiting for its reply.
    /// Update hides the connecting indicator once this is false.
    /// </summary>
    static bool isBusy = false;
    /// <summary>
    /// Read by NM_CASTLEINFO through isReconnect. Shutdown and NM_BATTLENOTIFY clear it.
    /// </summary>
    bool bReconnect = false;
    private double timeout = 0;
    private int timeoutMSec = 10;
    /// <summary>
    /// Pending error code, written by socket callbacks and consumed by the next Update. Update
    /// shows it in the message popup and then zeroes it. Any positive value takes that whole frame
    /// from normal traffic.
    /// </summary>
    private int error = 0;

    /// <summary>
    /// Maps each incoming packet type to its handler and is filled by Init. Dictionary.Add throws
    /// on a duplicate key, so a second Init on the same instance fails at its first registration.
    /// </summary>
    private Dictionary<PacketType, PacketReceiver> PacketProcessTable 
        = new Dictionary<PacketType, PacketReceiver>();


    /// <summary>
    /// True until SM_SERVERLIST succeeds. ConnectComplete uses it to choose between requesting the
    /// server list and sending the login packet.
    /// </summary>
    private bool bLobbyConnect = true;
    bool bCheckTimeOut = false;
    /// <summary>
    /// Consecutive connect failures. It is reset to 0 after a successful EndConnect and on
    /// application pause, and retryConnect compares it against 3.
    /// </summary>
    private int retryCount = 0;

    /// <summary>
    /// Device identifier captured in Start. It is also stored as the user signature and checked by
    /// SM_SERVERLIST before the list is parsed.
    /// </summary>
    private string deviceid;
    /// <summary>
    /// Base URL received in SM_CHECKPURCHASESTATE for one client OS. SM_PREPAREPURCHASE_MOBILIANCE
    /// later appends an order number and a server name to it.
    /// </summary>
    private string mobilianceURL;
    public RecommandPopupScript recommendPopup;
    public ChangeNationScript changepopup;
	public TutorialPopupScript			tutoPopup;
    public ArmageddonRankviewScript     arma_rank_page;
	public OfficialViewScript			official_view;

    // Use this for initialization
    void Start()
    {
        // Captured before Init so the identifier and signature are already set by the time any
        // packet can be handled.
        deviceid = SystemInfo.deviceUniqueIdentifier;
        UserInfoScript.userInfo.signature = deviceid;
        Init();
    
    }

    void OnApplicationQuit()
    {
        // Closes the socket on exit. Shutdown does nothing when no socket exists.
        Shutdown();
    }

    void OnApplicationPause(bool pause)
    {
        // Resuming starts a fresh failure streak. With retryCount back at 0, retryConnect again
        // allows two reconnect attempts before it reports an error.
        retryCount = 0;
        bCheckTimeOut = false;
        timeout =0;
    }

    // Update is called once per frame
    void Update()
    {
        // Errors take priority. That frame shows the popup, clears the code and skips both queues,
        // so queued packets wait for the next frame.
        if(error>0) {
            MsgPopupScript.instance.setError(error);
            error = 0;
            return;
        }
        else if(isBusy == false)
        {
            // Hides the indicator whenever no request is outstanding. Only the send path below
            // turns it back on.
            connectingProg.setEnabled(false);
        }
       
            
        // Nothing is sent or dispatched while disconnected. Both queues keep their packets, so
        // requests made during a reconnect go out once the new socket connects.
        if(isConnected() == false){
            return;
        }

        // Sends at most one packet per frame, so a burst of SendData calls is spread over several
        // frames in FIFO order.
        if (sendQue.Count > 0)
        {
            Packet send;
            lock (sendQue) send = sendQue.Dequeue();
            // The framed buffer begins with the 4-byte length written by SendData, so the packet
            // type is the int at offset 4.
            PacketType sendType = (PacketType)System.BitConverter.ToInt32(send.Buffer, 4);
            // These request types are background traffic. Sending them leaves isBusy as it was, so
            // periodic syncs, schedule completions and purchase-cancel notices do not raise the
            // indicator.
            if (sendType != PacketType.CM_ENDBUILDINGSCHEDULE
                && sendType != PacketType.CM_ENDRESEARCHSCHEDULE
                && sendType != PacketType.CM_ENDEXPLORINGSCHEDULE
                && sendType != PacketType.CM_SYNCAP
                && sendType != PacketType.CM_GETBATTLENOTIFY
                && sendType != PacketType.CM_PURCHASECANCELLED_TSTORE
                && sendType != PacketType.CM_PURCHASECANCELLED_OZSTORE
				&& sendType != PacketType.CM_PURCHASECANCELLED_OLLEH
                && sendType != PacketType.CM_PURCHASECANCELLED_GLOBALGOOGLEMARKET)
            {
                isBusy = true;
            }
            Send(send);
            // The indicator and the timeout flag follow isBusy after the send, and the timeout
            // counter restarts for this request.
            connectingProg.setEnabled(isBusy);
            bCheckTimeOut = isBusy;
            timeout = 0;
        }

        // Dispatches at most one incoming packet per frame. The handler runs here on the main
        // thread even though the socket callback queued the bytes.
        if (recvQue.Count > 0)
        {
            Packet recv;
            lock (recvQue) recv = recvQue.Dequeue();
            // The queued packet starts at the type field because the length prefix was dropped in
            // ReceiveComplete. This first ReadInt yields the type, and each handler reads on from
            // the payload.
            PacketType recvType = (PacketType)recv.ReadInt();
            // Unregistered types are logged and discarded, but the busy handling below still runs
            // for them.
            if (PacketProcessTable.ContainsKey(recvType))
            {
                PacketProcessTable[recvType](recv);
                Debug.Log("Packet Processed " + recvType);
            }
            else
            {
                Debug.Log("Unknown Packet :" + recvType);
            }

            // Any reply other than SM_SYNCAP ends the wait. SM_SYNCAP answers a background
            // request, so it must not clear a busy flag that belongs to a real request still in
            // flight.
            if (recvType != PacketType.SM_SYNCAP)
            {
                isBusy = false;
            }
            bCheckTimeOut = isBusy;
        }

    }


    /// <summary>
    /// Static setter for the shared busy flag. Setting it false lets the next Update hide the
    /// indicator. Setting it true does not show the indicator, because only the send path turns it
    /// on.
    /// </summary>
    public static void setBusy(bool busy)
    {
        isBusy = busy;
    }

    public void Init()
    {

        // Needs a scene object named USER with a UserInfoScript. If that object is missing, this
        // line throws before any handler is registered.
        user = GameObject.Find("USER").GetComponent<UserInfoScript>();

        // Each entry binds a server packet type to the method that parses its payload. Update
        // drops any type that is missing from this list.
        PacketProcessTable.Add(PacketType.SM_LOGIN, new PacketReceiver(SM_LOGIN));
        PacketProcessTable.Add(PacketType.NM_CASTLEINFO, new PacketReceiver(NM_CASTLEINFO));
        PacketProcessTable.Add(PacketType.SM_MODIFYNAME, new PacketReceiver(SM_MODIFYNAME));
        PacketProcessTable.Add(PacketType.SM_MODIFYINTRODUCE, new PacketReceiver(SM_MODIFYINTRODUCE));
        PacketProcessTable.Add(PacketType.SM_SELECTELEMENTAL, new PacketReceiver(SM_SELECTELEMENTAL));
        PacketProcessTable.Add(PacketType.SM_AVAILMONLIST, new PacketReceiver(SM_AVAILMONLIST));
        PacketProcessTable.Add(PacketType.SM_OWNMONLIST, new PacketReceiver(SM_OWNMONLIST));
        PacketProcessTable.Add(PacketType.SM_MONSTERINFO, new PacketReceiver(SM_MONSTERINFO));
        PacketProcessTable.Add(PacketType.SM_SUMMON, new PacketReceiver(SM_SUMMON));
        PacketProcessTable.Add(PacketType.SM_BUILDINGINFO, new PacketReceiver(SM_BUILDINGINFO));
        PacketProcessTable.Add(PacketType.SM_STARTBUILDING, new PacketReceiver(SM_STARTBUILDING));
        PacketProcessTable.Add(PacketType.NM_BUILDINGINFO, new PacketReceiver(NM_BUILDINGINFO));
        PacketProcessTable.Add(PacketType.SM_RESEARCHINFO, new PacketReceiver(SM_RESEARCHINFO));
        PacketProcessTable.Add(PacketType.SM_STARTRESEARCH, new PacketReceiver(SM_STARTRESEARCH));
        PacketProcessTable.Add(PacketType.NM_RESEARCHINFO, new PacketReceiver(NM_RESEARCHINFO));
        PacketProcessTable.Add(PacketType.SM_STARTEXPLORE, new PacketReceiver(SM_STARTEXPLORE));
        PacketProcessTable.Add(PacketType.NM_ENDEXPLORE, new PacketReceiver(NM_ENDEXPLORE));
        PacketProcessTable.Add(PacketType.NM_EXPLORE, new PacketReceiver(NM_EXPLORE));
        PacketProcessTable.Add(PacketType.SM_MAILLIST, new PacketReceiver(SM_MAILLIST));
        PacketProcessTable.Add(PacketType.NM_NEWMAIL, new PacketReceiver(NM_NEWMAIL));
        PacketProcessTable.Add(PacketType.SM_REPORTLIST, new PacketReceiver(SM_REPORTLIST));
        PacketProcessTable.Add(PacketType.SM_REPORTCONTENTS, new PacketReceiver(SM_REPORTCONTENTS));
        PacketProcessTable.Add(PacketType.SM_WRITEWALL, new PacketReceiver(SM_WRITEWALL));
        PacketProcessTable.Add(PacketType.SM_MARKETINFO, new PacketReceiver(SM_MARKETINFO));
        PacketProcessTable.Add(PacketType.SM_BUYGOODS, new PacketReceiver(SM_BUYGOODS));
        PacketProcessTable.Add(PacketType.SM_REFRESHMARKET, new PacketReceiver(SM_REFRESHMARKET));
        PacketProcessTable.Add(PacketType.SM_BATTLELIST, new PacketReceiver(SM_BATTLELIST));
        PacketProcessTable.Add(PacketType.SM_CARDLIST, new PacketReceiver(SM_CARDLIST));
        PacketProcessTable.Add(PacketType.SM_OCCUPIEDLIST, new PacketReceiver(SM_OCCUPIEDLIST)); 
        PacketProcessTable.Add(PacketType.SM_ATTACK, new PacketReceiver(SM_ATTACK));
        PacketProcessTable.Add(PacketType.SM_COLLECT, new PacketReceiver(SM_COLLECT));
        PacketProcessTable.Add(PacketType.SM_GETCASTLEINFO, new PacketReceiver(SM_GETCASTLEINFO));
        PacketProcessTable.Add(PacketType.SM_CASHLIST, new PacketReceiver(SM_CASHLIST));
		
		PacketProcessTable.Add(PacketType.SM_PURCHASE, new PacketReceiver(SM_PURCHASE));
		
        PacketProcessTable.Add(PacketType.SM_SELL, new PacketReceiver(SM_SELL));
        PacketProcessTable.Add(PacketType.NM_BATTLENOTIFY, new PacketReceiver(NM_BATTLENOTIFY));
        PacketProcessTable.Add(PacketType.SM_SYNCAP, new PacketReceiver(SM_SYNCAP));

        PacketProcessTable.Add(PacketType.SM_ALLYLIST, new PacketReceiver(SM_ALLYLIST));
        PacketProcessTable.Add(PacketType.SM_INVITEALLY, new PacketReceiver(SM_INVITEALLY));
        PacketProcessTable.Add(PacketType.SM_DISMISSALLY, new PacketReceiver(SM_DISMISSALLY));
        PacketProcessTable.Add(PacketType.SM_DENYALLY, new PacketReceiver(SM_DENYALLY));
        PacketProcessTable.Add(PacketType.SM_ACCEPTALLY, new PacketReceiver(SM_ACCEPTALLY));
        PacketProcessTable.Add(PacketType.NM_CHANGEALLY, new PacketReceiver(NM_CHANGEALLY));
        PacketProcessTable.Add(PacketType.SM_GETACHIEVEMENT, new PacketReceiver(SM_GETACHIEVEMENT));
        PacketProcessTable.Add(PacketType.SM_COMPLETEACHIEVEMENT, new PacketReceiver(SM_COMPLETEACHIEVEMENT));
        PacketProcessTable.Add(PacketType.SM_GETWALL, new PacketReceiver(SM_GETWALL));
        PacketProcessTable.Add(PacketType.SM_RECHARGEAP, new PacketReceiver(SM_RECHARGEAP));
		
		PacketProcessTable.Add(PacketType.NM_OCCUPIEDLOST, new PacketReceiver(NM_OCCUPIEDLOST));
		PacketProcessTable.Add(PacketType.NM_NEWPOST, new PacketReceiver(NM_NEWPOST));

        PacketProcessTable.Add(PacketType.SM_BUYRESOURCE, new PacketReceiver(SM_BUYRESOURCE));
        PacketProcessTable.Add(PacketType.NM_HELPALLY, new PacketReceiver(NM_HELPALLY));
        PacketProcessTable.Add(PacketType.SM_SERVERLIST, new PacketReceiver(SM_SERVERLIST));

        PacketProcessTable.Add(PacketType.SM_STARTARMAGEDDON, new PacketReceiver(SM_STARTARMAGEDDON));
        PacketProcessTable.Add(PacketType.NM_STARTEDARMAGEDDON, new PacketReceiver(NM_STARTEDARMAGEDDON));
        PacketProcessTable.Add(PacketType.NM_WORLDDESTROYED, new PacketReceiver(NM_WORLDDESTROYED));
        PacketProcessTable.Add(PacketType.NM_INTERRUPTEDARMAGEDDON, new PacketReceiver(NM_INTERRUPTEDARMAGEDDON));

        PacketProcessTable.Add(PacketType.SM_GETPROPERTY, new PacketReceiver(SM_GETPROPERTY));
        PacketProcessTable.Add(PacketType.SM_CREATECASTLE, new PacketReceiver(SM_CREATECASTLE));
        PacketProcessTable.Add(PacketType.SM_RANKING, new PacketReceiver(SM_RANKING));
        PacketProcessTable.Add(PacketType.SM_DELETECASTLE, new PacketReceiver(SM_DELETECASTLE));
        PacketProcessTable.Add(PacketType.SM_ARMAGEDDONSTATE, new PacketReceiver(SM_ARMAGEDDONSTATE));
        PacketProcessTable.Add(PacketType.NM_ENDARMAGEDDON, new PacketReceiver(NM_ENDARMAGEDDON));
        PacketProcessTable.Add(PacketType.NM_ARMAGEDDONREWARD, new PacketReceiver(NM_ARMAGEDDONREWARD));
        PacketProcessTable.Add(PacketType.NM_ANNOUNCEMENT, new PacketReceiver(NM_ANNOUNCEMENT));
        PacketProcessTable.Add(PacketType.NM_UPDATEFINANCE, new PacketReceiver(NM_UPDATEFINANCE));


        PacketProcessTable.Add(PacketType.SM_CHECKPURCHASESTATE, new PacketReceiver(SM_CHECKPURCHASESTATE));
        PacketProcessTable.Add(PacketType.SM_COLLECTALLALLIANCE, new PacketReceiver(SM_COLLECTALLALLIANCE));
        PacketProcessTable.Add(PacketType.NM_MONSTER, new PacketReceiver(NM_MONSTER));

        PacketProcessTable.Add(PacketType.NM_ERRORMESSAGE, new PacketReceiver(NM_ERRORMESSAGE));
		
		//raid
		PacketProcessTable.Add(PacketType.SM_GETRAIDSTATE, new PacketReceiver(SM_GETRAIDSTATE));
		
		//buff
		PacketProcessTable.Add(PacketType.SM_GETBUFFS , new PacketReceiver(SM_GETBUFFS));
        //////////////////////
        // android
        PacketProcessTable.Add(PacketType.SM_PURCHASEANDROID_MOBAGE, new PacketReceiver(SM_PURCHASEANDROID_MOBAGE));
       
        PacketProcessTable.Add(PacketType.NM_CANVOTE, new PacketReceiver(NM_CANVOTE));
        PacketProcessTable.Add(PacketType.SM_GETEULA, new PacketReceiver(SM_GETEULA));
        PacketProcessTable.Add(PacketType.SM_AGREEEULA, new PacketReceiver(SM_AGREEEULA));
        ////////////////
		
		PacketProcessTable.Add(PacketType.SM_SEEKASYLUM, new PacketReceiver(SM_SEEKASYLUM));
        PacketProcessTable.Add(PacketType.NM_CHANGEDRANKININFO, new PacketReceiver(NM_CHANGEDRANKININFO));
		PacketProcessTable.Add(PacketType.SM_GETMATCHINGALLY, new PacketReceiver(SM_GETMATCHINGALLY));
		PacketProcessTable.Add(PacketType.SM_PREPAREASYLUM, new PacketReceiver(SM_PREPAREASYLUM));
        PacketProcessTable.Add(PacketType.SM_RALRATIAGIFT, new PacketReceiver(SM_RALRATIAGIFT));
        PacketProcessTable.Add(PacketType.SM_GETNEWMAILCOUNTS, new PacketReceiver(SM_GETNEWMAILCOUNTS));
        PacketProcessTable.Add(PacketType.NM_RESEARCHMAXLV, new PacketReceiver(NM_RESEARCHMAXLV));

        PacketProcessTable.Add(PacketType.SM_BUYCASHBUFF, new PacketReceiver(SM_BUYCASHBUFF));

        PacketProcessTable.Add(PacketType.NM_CASHBUFFINFO, new PacketReceiver(NM_CASHBUFFINFO));
        
        PacketProcessTable.Add(PacketType.SM_GETCASHBUFFLIST, new PacketReceiver(SM_GETCASHBUFFLIST));

		PacketProcessTable.Add(PacketType.NM_WEAKNATION, new PacketReceiver(NM_WEAKNATION));
		
		PacketProcessTable.Add(PacketType.SM_GETARMARANK, new PacketReceiver(SM_GETARMARANK));

        PacketProcessTable.Add(PacketType.SM_GETNATIONWALL, new PacketReceiver(SM_GETNATIONWALL));
        PacketProcessTable.Add(PacketType.SM_WRITENATIONWALL, new PacketReceiver(SM_WRITENATIONWALL));
		

		PacketProcessTable.Add(PacketType.SM_GETPOSITIONINFO, new PacketReceiver(SM_GETPOSITIONINFO));
		PacketProcessTable.Add(PacketType.SM_BUYCASTLEPOSITION, new PacketReceiver(SM_BUYCASTLEPOSITION));
			
		PacketProcessTable.Add(PacketType.SM_GETCASHCARDLIST, new PacketReceiver(SM_GETCASHCARDLIST));
		PacketProcessTable.Add(PacketType.SM_BUYCASHCARD, new PacketReceiver(SM_BUYCASHCARD));
		PacketProcessTable.Add(PacketType.SM_COLLECTCAPITAL, new PacketReceiver(SM_COLLECTCAPITAL));
		PacketProcessTable.Add(PacketType.SM_GETCAPITALINFO, new PacketReceiver(SM_GETCAPITALINFO));
		
		PacketProcessTable.Add(PacketType.SM_CHECKVER, new PacketReceiver(SM_CHECKVER));
        PacketProcessTable.Add(PacketType.SM_PREPAREPURCHASE_TSTORE, new PacketReceiver(SM_PREPAREPURCHASE_TSTORE));
        PacketProcessTable.Add(PacketType.SM_PURCHASEANDROID_TSTORE, new PacketReceiver(SM_PURCHASEANDROID_TSTORE));
        PacketProcessTable.Add(PacketType.SM_PREPAREPURCHASE_MOBILIANCE, new PacketReceiver(SM_PREPAREPURCHASE_MOBILIANCE));
        // This success notice is parsed by the generic SM_PURCHASE handler, so its payload must
        // use that layout: result, cash, then finance.
        PacketProcessTable.Add(PacketType.NM_PURCHASESUCCESS_MOBILIANCE, new PacketReceiver(SM_PURCHASE));  
        PacketProcessTable.Add(PacketType.SM_PREPAREPURCHASE_OZSTORE, new PacketReceiver(SM_PREPAREPURCHASE_OZSTORE));  
        PacketProcessTable.Add(PacketType.SM_PURCHASEANDROID_OZSTORE, new PacketReceiver(SM_PURCHASEANDROID_OZSTORE)); 
        PacketProcessTable.Add(PacketType.SM_PURCHASEANDROID_GLOBALGOOGLEMARKET, new PacketReceiver(SM_PURCHASEANDROID_GLOBALGOOGLEMARKET));
        PacketProcessTable.Add(PacketType.SM_PREPAREPURCHASE_GLOBALGOOGLEMARKET, new PacketReceiver(SM_PREPAREPURCHASE_GLOBALGOOGLEMARKET)); 
        PacketProcessTable.Add(PacketType.SM_PREPAREPURCHASE_OLLEH, new PacketReceiver(SM_PREPAREPURCHASE_OLLEH)); 
		PacketProcessTable.Add(PacketType.SM_PURCHASEANDROID_OLLEH, new PacketReceiver(SM_PURCHASEANDROID_OLLEH));
    }

    /// <summary>
    /// Always tears down the previous socket first, so every call, retries included, starts from a
    /// fresh socket. It returns true once the asynchronous connect has started, not when the
    /// connect succeeds; the outcome arrives in ConnectComplete.
    /// </summary>
    public bool Connect(string ip, int port)
    {
        try
        {
            Shutdown();
            lastConnectedIP = ip;
            lastConnectedPort = port;
            // Busy stays set through the connect and the first request. It is cleared when a reply
            // is dispatched or when Shutdown runs.
            isBusy = true;
            // Always true here, because Shutdown has just cleared the field. A new IPv4 TCP socket
            // is therefore created on every call.
            if (sock == null)
            {
                sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp); // <- Create Sock
                Debug.Log("Sockect Created");
            }
            Debug.Log("Try to connecting.." + ip + ":" + port.ToString());
            sock.BeginConnect(ip, port, new AsyncCallback(ConnectComplete), sock);
            return true;
        }
        catch (Exception)
        {
            // A synchronous failure counts as a failed attempt. retryConnect may call Connect
            // again, and that recursion stops once retryCount reaches 3.
            isBusy = false;
            retryConnect();
            return false;
        }
    }

    /// <summary>
    /// Socket.Connected reflects the outcome of the last I/O operation rather than probing the
    /// peer. A dropped link therefore shows up only after a send or receive has failed.
    /// </summary>
    public bool isConnected()
    {
        if (sock == null)
            return false;
        return sock.Connected;
    }

    public bool isReconnect()
    {
        return bReconnect;
    }
   
    /// <summary>
    /// Runs on a socket callback thread. It starts the receive chain, then queues the first
    /// request: the server list while bLobbyConnect is set, otherwise the login. retryCount resets
    /// only after EndConnect succeeds.
    /// </summary>
    void ConnectComplete(IAsyncResult ar)
    {
        try
        {
            // Throws if the connect failed, and the catch below turns that into a retry.
            sock.EndConnect(ar);
            retryCount = 0;
            // The first receive of a connection asks for the whole buffer from offset 0.
            // ReceiveComplete keeps the chain going from there.
            sock.BeginReceive(recvBuffer, 0, recvBuffer.Length, 0, new AsyncCallback(ReceiveComplete), null);
            if (bLobbyConnect)
            {
                Packet reqSend = new Packet(PacketType.CM_SERVERLIST);
                // The language code goes into a fixed-width field of StrLen.MAX_COUNTRYCODELEN
                // characters.
                reqSend.WriteString(Language.GetLang(),StrLen.MAX_COUNTRYCODELEN);
                SendData(reqSend);
            }
            else
            {
                // The login carries the account id, language, push token, client version and the
                // phone identifiers held by ServerSelectScript. The push token is a fixed default
                // string until onRemoteOK stores another value.
                Packet reqSend = new Packet(PacketType.CM_LOGIN);
                CM_LOGIN send_data = new CM_LOGIN();
                send_data.userid = MainScript.gv_live_id;
                send_data.language = Language.GetLang();
                send_data.pushToken = pushToken;
                send_data.version = TitleScript.version;

                send_data.phonenumber = ServerSelectScript.gv_phonenumber;
                send_data.udid = ServerSelectScript.gv_udid;
                send_data.uuid = ServerSelectScript.gv_uuid;

                // Serialises the struct into the packet body. SendData adds the length prefix
                // afterwards.
                send_data.Write(ref reqSend);

                SendData(reqSend);
            }
        }
        catch (Exception e)
        {
            Debug.Log("ConnectComplete Exception : " + e.Message);
            retryConnect();
        }
    }

    /// <summary>
    /// Reassembles frames laid out as an int length followed by type and payload, where the length
    /// counts its own four bytes. Example: with 20 bytes buffered and a first length of 16, bytes 4
    /// to 15 become a packet, the last 4 bytes move to the front and readBytes becomes 4. With
    /// fewer than 8 bytes, or fewer than the stated length, it waits for more data.
    /// </summary>
    void ReceiveComplete(IAsyncResult ar)
    {
        try
        {
            int recvLen = sock.EndReceive(ar);

            // A zero-length read means the peer closed the stream. The chain then ends with no
            // further BeginReceive and no retry.
            if (recvLen > 0)
            {
                readBytes += recvLen;

                while (true)
                {
                    // Eight bytes is the smallest possible frame: the length field plus the packet
                    // type.
                    if (readBytes >= 8)  // recvHeader
                    {
                        int len = BitConverter.ToInt32(recvBuffer, 0);

                        // A length below the header size, or larger than the whole buffer, can
                        // never complete. The buffered bytes are dropped and the exception goes to
                        // the generic catch below, which reconnects.
                        if (len < 8 || len > recvBuffer.Length)
                        {
                            readBytes = 0;
                            throw new InvalidOperationException("Invalid packet length: " + len);
                        }

                        if (readBytes >= len)
                        {
                            // The packet body starts after the 4-byte length and spans len - 4
                            // bytes, so the type is the first field that Update reads from it.
                            Packet p = new Packet(recvBuffer, 4, len - 4);
                            // Locked because Update dequeues on the main thread while this code
                            // runs on a socket thread.
                            lock (recvQue) recvQue.Enqueue(p);

                            tempBuffer.Initialize();
                            // Moves the readBytes - len bytes that follow this frame to the front,
                            // through tempBuffer. The loop then tries to cut another frame from
                            // them.
                            Array.Copy(recvBuffer, len, tempBuffer, 0, readBytes - len);
                            tempBuffer.CopyTo(recvBuffer, 0);

                            readBytes = readBytes - len;
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                // Continues reading after the bytes already held, asking only for the free space
                // left in the buffer.
                sock.BeginReceive(recvBuffer, readBytes, (recvBuffer.Length - readBytes), 0, new AsyncCallback(ReceiveComplete), null);
            }
        }
        catch (SocketException e)
        {
            // Reset, abort and shutdown errors trigger a reconnect. Host-down stores an error code
            // for Update. Any other socket error ends the receive chain without a retry.
            if (e.SocketErrorCode == SocketError.ConnectionReset /* 10054 */||
                e.SocketErrorCode == SocketError.ConnectionAborted /* 10053*/ ||
                e.SocketErrorCode == SocketError.Shutdown /* 10101*/ )
                retryConnect();
            else if(e.SocketErrorCode == SocketError.HostDown /* 10064*/)
            {
                error = 65532;
            }
        }
        catch (Exception ex)
        {
            // A receive still pending when Shutdown closed the socket ends here: no retry.
            if (sock == null) return;
            Debug.Log("Exception: " + ex.Message + sock.Connected);
            // Any other failure counts as a lost connection, including the invalid-length
            // exception thrown above.
            retryConnect();
        }
    }

    /// <summary>
    /// Outgoing framed packets. SendData fills this queue and Update drains it, each under a lock
    /// on the queue.
    /// </summary>
    Queue<Packet> sendQue = new Queue<Packet>();
    /// <summary>
    /// Complete incoming packets. ReceiveComplete fills this queue and Update drains it, each under
    /// a lock on the queue.
    /// </summary>
    Queue<Packet> recvQue = new Queue<Packet>();
    /// <summary>
    /// Never touches the socket. It wraps p in a new packet whose first int is p.PacketLen + 4,
    /// appends p and queues the result. Example: a 12-byte body becomes a 16-byte frame starting
    /// with 16. Requests sent from inside a handler therefore go out no earlier than the next
    /// frame.
    /// </summary>
    public void SendData(Packet p)
    {
        Debug.Log("SendData:" + p.TYPE());

        Packet tmp = new Packet();
        tmp.WriteInt(p.PacketLen + 4);  // toLenBuffer
        tmp.AddPacket(p);

        lock (sendQue) sendQue.Enqueue(tmp);
    }

    /// <summary>
    /// Starts an asynchronous send of the whole framed buffer, and SendComplete finishes it.
    /// Connection-loss codes reconnect and host-down stores an error code. Other socket errors are
    /// ignored, and non-socket exceptions reconnect.
    /// </summary>
    void Send(Packet p)
    {
        try
        {
            sock.BeginSend(p.Buffer, 0, p.PacketLen, 0, new AsyncCallback(SendComplete), null);
        }
        catch (SocketException e)
        {
            if (e.SocketErrorCode == SocketError.ConnectionReset /* 10054 */||
                e.SocketErrorCode == SocketError.ConnectionAborted /* 10053*/ ||
                e.SocketErrorCode == SocketError.Shutdown /* 10101*/ )
                retryConnect();
            else if (e.SocketErrorCode == SocketError.HostDown /* 10064*/)
            {
                error = 65532;
            }
        }
        catch (Exception)
        {
            retryConnect();
        }


    }

    /// <summary>
    /// Returns early when Shutdown has already cleared the socket. A send that finishes after a
    /// deliberate close therefore does not trigger a reconnect.
    /// </summary>
    void SendComplete(IAsyncResult ar)
    {
        try
        {
            if (sock == null)
                return;

            // EndSend raises any failure of the send. The returned byte count is not compared with
            // the frame length.
            int sendLen = sock.EndSend(ar);
        }
        catch (Exception ex)
        {
            Debug.Log("Exception: " + ex.Message);
            retryConnect();
        }
    }

    /// <summary>
    /// Allows two reconnects per failure streak. The first failure makes retryCount 1 and the
    /// second makes it 2, both below 3, so Connect runs. The third makes it 3 and stores an error
    /// code for Update instead.
    /// </summary>
    void retryConnect()
    {
        retryCount++;
        if (retryCount < 3)
        {
            Connect(lastConnectedIP, lastConnectedPort);
        }
        else
        {
            error = 65533;
        }
        
    }

    /// <summary>
    /// Disconnects, drops the socket reference and clears the busy and reconnect flags. Clearing
    /// the field is what lets late receive and send completions tell a deliberate close from a
    /// failure. Queued packets and readBytes are left as they are.
    /// </summary>
    public void Shutdown()
    {
        if(sock != null)
        {
            isBusy = false;
            if (sock.Connected) sock.Disconnect(false);
            sock = null;
            bReconnect=false;
            Debug.Log("Socket Closed...");
        }
    }
    #region SERVERTOCLIENT
    /// <summary>
    /// Reply to the login request. The result and the weak-nation value are always read first.
    /// Result 10003 then carries a user index and four monster ids for SetUserData. Any other
    /// positive result is shown as an error. Zero or a negative value enables the top field and
    /// requests new-mail counts.
    /// </summary>
    void SM_LOGIN(Packet p)
    {
        int result = p.ReadInt();
        UserInfoScript.weaknation = p.ReadInt();
        // Runs for every login reply, before the result is examined.
        UnityToAndroid.requestRalratiaGift();

		user.main.Android_cpi_request();
        if(result == 10003)
        {
            long useridx = p.ReadLong();
            int[] new_monsters = new int[4];
            for(int i=0;i<4;i++)
            {
                new_monsters[i] = p.ReadInt();
            }
            // The castle name is set to a placeholder before SetUserData runs in this branch.
            UserInfoScript.userInfo.castle.name = "noname";
            user.SetUserData(new_monsters);
            
        }
        else if(result >0)
        {
            MsgPopupScript.instance.setError(result);
        }else
        {
             ((top_fieldScript)user.main.top_field).setEnabled(true);
			
            Packet newMailCount_reqSend = new Packet(PacketType.CM_GETNEWMAILCOUNTS);
			
            SendData(newMailCount_reqSend);
			
        }
    }
	
	/// <summary>
	/// Success moves on to SetModifyName. Failure restores the placeholder name, reports the error
	/// and disables the top field through a fresh lookup of the USER object.
	/// </summary>
	void SM_CREATECASTLE(Packet p)
	{
		int result = p.ReadInt();
		if(result == 0)
		{
			user.SetModifyName();
		} else
		{
			UserInfoScript.userInfo.castle.name = "noname";
			UserInfoScript.SetError(result);
			GameObject.Find("USER").GetComponent<UserInfoScript>().main.top_field.setEnabled(false);
            
		}
	}
    /// <summary>
    /// Reads user info, exploration and four research records in a fixed order that must match the
    /// server payload. If the castle just read is the selected one, BattleResultView's occupied
    /// counter is reset. SetUserData runs only when this is not a reconnect.
    /// </summary>
    void NM_CASTLEINFO(Packet p)
    {
        int result = p.ReadInt();
        UserInfoScript.userInfo.Read(ref p);
        if(UserInfoScript.userInfo.castle.useridx == UserInfoScript.selectedCastleInfo.useridx)
        {
            BattleResultView.get_occupiedCount = 0;
        }
        UserInfoScript.exploreInfo.Read(ref p);

        for (int i = 0; i < 4; i++)
            UserInfoScript.researchInfo[i].Read(ref p);

        if(!isReconnect())
        {
            user.SetUserData(null);
        }
    }
    
    void SM_MODIFYNAME(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.userInfo.castle.name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
        }
        else
        {
            UserInfoScript.SetError(result);
        }

    }
    void SM_SELECTELEMENTAL(Packet p)
    {
        int result = p.ReadInt();
        if(result == 0)
        {
            user.SetModifyName();
        }
        else
        {
            Debug.Log("SELECTELEMENTAL " + result);
            UserInfoScript.SetError(result);
        }

    }
    /// <summary>
    /// Paged list: a total count, the number of items on this page and the page number, followed by
    /// that many items. The total is stored, and only this page's items are passed on.
    /// </summary>
    void SM_AVAILMONLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result != 0)
        {
            UserInfoScript.SetError(result);
            return;
        }
        UserInfoScript.availMonCount = p.ReadInt();
        int recvCount = p.ReadInt();
        int page = p.ReadInt();
        List<stAvailMonItem> recvMonList = new List<stAvailMonItem>();
        for (int i = 0; i < recvCount; i++)
        {
            stAvailMonItem tempMon = new stAvailMonItem();
            tempMon.Read(ref p);
            recvMonList.Add(tempMon);
        }
        user.SetAvailMonList(recvMonList, page);
    }
    /// <summary>
    /// Same layout as the available list. The page number is read to keep the reader aligned but is
    /// not passed to SetOwnMonList.
    /// </summary>
    void SM_OWNMONLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result != 0)
        {
            UserInfoScript.SetError(result);
            return;
        }
        UserInfoScript.ownMonCount = p.ReadInt();
        int recvCount = p.ReadInt();
        int page = p.ReadInt();
        List<stAvailMon> recvOwnMonList = new List<stAvailMon>();
        for (int i = 0; i < recvCount; i++)
        {
            stAvailMon tempOwnMon = new stAvailMon();
            tempOwnMon.Read(ref p);
            recvOwnMonList.Add(tempOwnMon);
        }
        user.SetOwnMonList(recvOwnMonList);
    }
    /// <summary>
    /// Always reads exactly MAX_BUILDING records into the existing array slots, so the server must
    /// send that many.
    /// </summary>
    void SM_BUILDINGINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            for (int i = 0; i < BuildViewScript.MAX_BUILDING; i++)
            {
                UserInfoScript.buildInfo[i].Read(ref p);
            }
            user.SetBuildingInfo();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// The updated finance comes before the building record. The slot to replace is found by
    /// matching category and kind, and the same index marks that building as working.
    /// </summary>
    void SM_STARTBUILDING(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.userInfo.finance.Read(ref p);

            stBuildingInfo rcvInfo = new stBuildingInfo();
            rcvInfo.Read(ref p);
            int index = Array.FindIndex(UserInfoScript.buildInfo,
                delegate(stBuildingInfo r) { return r.category == rcvInfo.category && r.kind == rcvInfo.kind; });
            UserInfoScript.buildInfo[index] = rcvInfo;
            UserInfoScript.buildingState[index] = UserInfoScript.WorkState.WORKING;

            user.SetStartBuilding();
        }
        else
        {
            UserInfoScript.SetError(result);
            Debug.Log(string.Format("Error {0}", result));
        }
    }
    /// <summary>
    /// A pushed update for a single building. Merging it into the stored array is left to
    /// UpdateBuilding.
    /// </summary>
    void NM_BUILDINGINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stBuildingInfo rcvInfo = new stBuildingInfo();
            rcvInfo.Read(ref p);
            user.UpdateBuilding(rcvInfo);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Reads one record per research slot and derives each slot's state: a remaining time other
    /// than zero means working, exactly zero means idle.
    /// </summary>
    void SM_RESEARCHINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            for (int i = 0; i < UserInfoScript.researchInfo.Length; i++)
            {
                UserInfoScript.researchInfo[i].Read(ref p);
                UserInfoScript.researchingState[i] = (UserInfoScript.researchInfo[i].GetRemainTime() != 0) ? UserInfoScript.WorkState.WORKING : UserInfoScript.WorkState.IDLE;
            }
            user.SetResearchInfo();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Finance comes first, then a nation field that is 1-based: nation 2 updates slot 1. The
    /// remaining time gets 0.9 added, so 60 seconds is stored as 60.9.
    /// </summary>
    void SM_STARTRESEARCH(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.userInfo.finance.Read(ref p);

            int nation = p.ReadInt();
            UserInfoScript.researchInfo[nation - 1].SetRemainTime(p.ReadInt() + 0.9f);

            UserInfoScript.researchingState[nation - 1] = UserInfoScript.WorkState.WORKING;

            user.SetStartResearch();
            user.checkReserchExlamation();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
 
    void NM_RESEARCHINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stResearchInfo rcvInfo = new stResearchInfo();
            rcvInfo.Read(ref p);
            user.UpdateResearch(rcvInfo);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Finance comes first, then the summoned monster record. Only its index and new owned count
    /// reach UpdateSummon.
    /// </summary>
    void SM_SUMMON(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.userInfo.finance.Read(ref p);

            stAvailMon rcvInfo = new stAvailMon();
            rcvInfo.Read(ref p);
            user.UpdateSummon(rcvInfo.monidx, rcvInfo.owncount);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_MONSTERINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stMonInfo rcvInfo = new stMonInfo();
            rcvInfo.Read(ref p);
            user.SetMonInfo(rcvInfo);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_STARTEXPLORE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stExplore rcvInfo = new stExplore();
            rcvInfo.Read(ref p);
            user.SetStartExplore(rcvInfo);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Finance comes before the end-of-exploration record, and both are read only on success.
    /// </summary>
    void NM_ENDEXPLORE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.userInfo.finance.Read(ref p);

            stNM_ENDEXPLORE rcvInfo = new stNM_ENDEXPLORE();
            rcvInfo.Read(ref p);
            user.SetEndExplore(rcvInfo);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// The result is read only to advance the reader, and the exploration record is applied
    /// whatever it holds. The record's bExplore flag chooses working or idle, and bUpdateEndExplore
    /// is set on every notice.
    /// </summary>
    void NM_EXPLORE(Packet p)
    {
        int result = p.ReadInt();
        UserInfoScript.exploreInfo.Read(ref p);
        UserInfoScript.bUpdateEndExplore = true;
        UserInfoScript.exploringState = UserInfoScript.exploreInfo.bExplore ? 
            UserInfoScript.WorkState.WORKING : UserInfoScript.WorkState.IDLE;
        Debug.Log("UserInfoScript.exploringState: " + UserInfoScript.exploringState);
    }
    /// <summary>
    /// Replaces the shared mail list. It is cleared before the new items are added, so a reply with
    /// no items leaves it empty.
    /// </summary>
    void SM_MAILLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result != 0)
        {
            UserInfoScript.SetError(result);
            return;
        }
        int recvCount = p.ReadInt();

        UserInfoScript.MailList.Clear();
        for (int i = 0; i < recvCount; i++)
        {
            stMailListItem tempMail = new stMailListItem();
            tempMail.Read(ref p);
            UserInfoScript.MailList.Add(tempMail);
        }
        user.SetMailList();
    }
    /// <summary>
    /// The result is not checked here. The mail record is always read and handed to SetNewMail.
    /// </summary>
    void NM_NEWMAIL(Packet p)
    {
        int result = p.ReadInt();
        stNewMail rcvInfo = new stNewMail();
        rcvInfo.Read(ref p);
        user.SetNewMail(rcvInfo);
    }
    /// <summary>
    /// hasBook and the page number are read only to keep the reader aligned. The report list is
    /// replaced with a new list holding this page's items.
    /// </summary>
    void SM_REPORTLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result != 0)
        {
            UserInfoScript.SetError(result);
            return;
        }
        int hasBook = p.ReadInt();
        int recvCount = p.ReadInt();
        int currentPg = p.ReadInt();

        UserInfoScript.ReportList = null;
        UserInfoScript.ReportList = new List<stMailListItem>();
        for (int i = 0; i < recvCount; i++)
        {
            stMailListItem tempMail = new stMailListItem();
            tempMail.Read(ref p);
            UserInfoScript.ReportList.Add(tempMail);
        }
        user.SetReportList();
    }
    void SM_REPORTCONTENTS(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.mailContents.Read(ref p);

            user.SetReportContents();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Clears the market before reading, so no goods from an earlier reply remain.
    /// </summary>
    void SM_MARKETINFO(Packet p)
    {
        int result = p.ReadInt();

        if(result != 0)
        {
            UserInfoScript.SetError(result);
            return;
        }

        UserInfoScript.marketInfo.Clear();
        UserInfoScript.marketInfo.Read(ref p);
        user.SetMarketInfo();
    }
    /// <summary>
    /// now is taken from the stored finance before Read replaces it. The two subtractions combine
    /// it with the new values, and the results go to SetBuyMonster with the bought monster index.
    /// </summary>
    void SM_BUYGOODS(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stFinance now = UserInfoScript.userInfo.finance;
            UserInfoScript.userInfo.finance.Read(ref p);
            now.gold -= UserInfoScript.userInfo.finance.gold;
            now.crystal -= UserInfoScript.userInfo.finance.crystal;

            int monIdx = p.ReadInt();
            user.SetBuyMonster(monIdx, (int)now.gold, now.crystal);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// The market block comes before the finance block in this reply.
    /// </summary>
    void SM_REFRESHMARKET(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.marketInfo.Clear();
            UserInfoScript.marketInfo.Read(ref p);
            UserInfoScript.userInfo.finance.Read(ref p);
            user.RefreshMarketInfo();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// After the count come two fixed records, LordOfD and then Raid, and only then the list items.
    /// Both records are read even when the count is zero.
    /// </summary>
    void SM_BATTLELIST(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            stBattleListItem tempBattle = new stBattleListItem();

            UserInfoScript.BattleList.Clear();

            UserInfoScript.LordOfD.Read(ref p);
            UserInfoScript.Raid.Read(ref p);

            for (int i = 0; i < recvCount; i++)
            {
                tempBattle.Read(ref p);
                UserInfoScript.BattleList.Add(tempBattle);
            }

            user.SetBattleList();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// A page number below 1 is raised to 1, so a page of 0 from the server is handed on as page 1.
    /// </summary>
    void SM_CARDLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.CardCount = p.ReadInt();
            int recvCount = p.ReadInt();
            int currentPg = p.ReadInt();
            currentPg = Math.Max(1, currentPg);
            Debug.Log("recvCount : " + recvCount);
            Debug.Log("page : " + currentPg);
            List<stCardListItem> recvCardList = new List<stCardListItem>();
            for(int i = 0; i < recvCount; i++)
            {
                stCardListItem tempItem = new stCardListItem();
                tempItem.Read(ref p);
                recvCardList.Add(tempItem);
            }
            user.SetCardList(recvCardList, currentPg);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_ATTACK(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.battleReport.Read(ref p);
            user.SetBattleResult();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Field order here is total, page, then count. Other list replies send the count before the
    /// page. Errors go straight to the message popup.
    /// </summary>
    void SM_OCCUPIEDLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int totalCount = p.ReadInt();
            int cpage = p.ReadInt();
            int recvCount = p.ReadInt();
            stOccupiedListItem tempList = new stOccupiedListItem();

            UserInfoScript.OccupiedList = null;
            UserInfoScript.OccupiedList = new List<stOccupiedListItem>();

            for (int i = 0; i < recvCount; i++)
            {
                tempList.Read(ref p);
                UserInfoScript.OccupiedList.Add(tempList);
            }

            user.SetOccupiedList(totalCount, cpage);
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
    /// <summary>
    /// The collected castle can be the player's own or an ally's, and the user index chooses which
    /// remaining-time timer to restart. Finance is read before that choice, so the reader stays
    /// aligned in both cases.
    /// </summary>
    void SM_COLLECT(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
			long _useridx = p.ReadLong();
            int remainTime = p.ReadInt();
            int gold = p.ReadInt();
			int nuke = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
			if(_useridx == UserInfoScript.userInfo.castle.useridx)
			{
				UserInfoScript.userInfo.SetRemainTime(remainTime);
			}else
			{
				// Finds the ally by user index in the Alliance array filled by SM_ALLYLIST.
				int index = Array.FindIndex(UserInfoScript.Alliance, delegate(stAlly r){ return r.useridx == _useridx;});
				UserInfoScript.Alliance[index].SetRemainTime(remainTime);
			}
            user.SetCollect(gold,nuke);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    
    void SM_GETCASTLEINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.selectedCastleInfo.Read(ref p);
            user.SetCastleInfo();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// This reply has no result code; the whole payload is one string.
    /// </summary>
    void SM_CASHLIST(Packet p)
    {
        string cashList = p.ReadString();
        user.SetCashList(cashList);
    }
    /// <summary>
    /// Success refreshes finance and passes 0 and the purchased cash amount. Failure passes only
    /// the result. Several payment replies registered in Init use this same layout.
    /// </summary>
    void SM_PURCHASE(Packet p)
    {
        int result = p.ReadInt();
        if(result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetPurchase(0, cash);
        }
        else
        {
            user.SetPurchase(result);
        }
    }
    /// <summary>
    /// A successful write reloads the wall of the currently selected castle, and SM_GETWALL then
    /// refreshes the view.
    /// </summary>
    void SM_WRITEWALL(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            Packet check = new Packet(PacketType.CM_GETWALL);
            check.WriteLong(UserInfoScript.selectedCastleInfo.useridx);
            SendData(check);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_SELL(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stSell sell = new stSell();
            sell.Read(ref p);
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetSell(sell);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    void SM_MODIFYINTRODUCE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            string message;
            message = Language.Get("Modifying Successful");
            GameObject.Find("MsgPopup").GetComponent<MsgPopupScript>().setMessage(message);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// bReconnect is cleared after every battle notice, whether it succeeded or not.
    /// </summary>
    void NM_BATTLENOTIFY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            List<stBattleNotify> recvList = new List<stBattleNotify>();
            for (int i = 0; i < recvCount; i++)
            {
                stBattleNotify tempNotify = new stBattleNotify();
                tempNotify.Read(ref p);
                recvList.Add(tempNotify);
            }
            user.SetBattleNotify(recvList);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
        bReconnect = false;
    }

    /// <summary>
    /// Background AP sync. Besides AP and recovery seconds it carries rank and score. Update leaves
    /// isBusy unchanged for this type.
    /// </summary>
    void SM_SYNCAP(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int ap = p.ReadInt();
            int recoverySec = p.ReadInt();
            UserInfoScript.userInfo.castle.rank = p.ReadInt();
            UserInfoScript.userInfo.castle.score = p.ReadLong();
            user.SetAP(ap, recoverySec);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

	void SM_STARTARMAGEDDON(Packet p)
	{
		int result = p.ReadInt();
		if(result == 0)
		{
			user.SetStartArmageddon();
            UserInfoScript.bUpdatedCardList = true;
		}
		else {
			UserInfoScript.SetError(result);
		}
	}

    /// <summary>
    /// This notice has no result field. result is fixed at 0, so the LordOfD record is always read.
    /// </summary>
    void NM_STARTEDARMAGEDDON(Packet p)
    {
        int result = 0;
        if (result == 0)
        {
            UserInfoScript.LordOfD.Read(ref p);
        }
        else {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// No result field here either. The attacker name is read before the defender name, but the
    /// format string receives the defender first. LordOfD is cleared afterwards.
    /// </summary>
    void NM_INTERRUPTEDARMAGEDDON(Packet p)
    {
        int result = 0;
        if (result == 0)
        {

            string attackername = p.ReadString(StrLen.MAX_CASTLENAMELEN);
            string defendername = p.ReadString(StrLen.MAX_CASTLENAMELEN);
            string message = string.Format(Language.Get("armageddonCancel"), defendername, attackername);
            ScheduleNotifyScript.AddMsg(message);
            UserInfoScript.LordOfD.Clear();
        }
        else {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// The payload is only the castle name, which is passed to SetWorldDestroyed.
    /// </summary>
    void NM_WORLDDESTROYED(Packet p)
    {
        int result = 0;
        if (result == 0)
        {
            string name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
            user.SetWorldDestroyed(name);
        }
        else{
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Compares the total of the four occupied counts before and after reading. Example: counts
    /// 2,1,0,0 then 1,1,0,0 give totals 3 and 2, so a notice with 2 is queued and the battle-view
    /// counter is reset. An unchanged or higher total only updates the counts.
    /// </summary>
    void NM_OCCUPIEDLOST(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int prevOccupied = UserInfoScript.userInfo.castle.occupiedCount[0] + UserInfoScript.userInfo.castle.occupiedCount[1] + UserInfoScript.userInfo.castle.occupiedCount[2] + UserInfoScript.userInfo.castle.occupiedCount[3];
            int curOccupied = 0;

            for (int i = 0; i < 4; i++)
            {
                UserInfoScript.userInfo.castle.occupiedCount[i] = p.ReadInt();
                curOccupied += UserInfoScript.userInfo.castle.occupiedCount[i];
            }
            

            if (curOccupied < prevOccupied)
            {
                string message = Language.Get("Colonies") + "("+ Language.Get("Own")  + curOccupied + ")";
                ScheduleNotifyScript.AddMsg(message);
                BattleResultView.get_occupiedCount = 0;
            }
            
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// The invite, accept, deny and dismiss replies share this pattern. On success they request a
    /// fresh ally list instead of editing Alliance locally.
    /// </summary>
    void SM_INVITEALLY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            Packet allyList_reqSend = new Packet(PacketType.CM_ALLYLIST);
            SendData(allyList_reqSend);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Allocates MAX_ALLIANCE slots and fills the first recvCount of them. The remaining slots keep
    /// their default values.
    /// </summary>
    void SM_ALLYLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            UserInfoScript.Alliance = null;
            UserInfoScript.Alliance = new stAlly[ConquerViewScript.MAX_ALLIANCE];
            for (int i = 0; i < recvCount; i++)
            {
                UserInfoScript.Alliance[i].Read(ref p);
            }
            user.SetAlliance();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Reads the helper's name and the extra gold and nuke, then shows them in one popup.
    /// </summary>
    void NM_HELPALLY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            string name = p.ReadString(StrLen.MAX_CASTLENAMELEN);
            int gold = p.ReadInt();
            int nuke = p.ReadInt();
            string message = name + "\n" + Language.Get("Additional Collecting") + "\n+" + gold.ToString() + " " + Language.Get("Gold") + "\n+" + nuke.ToString() + " " + Language.Get("Nuke");
            MsgPopupScript.instance.setMessage(message);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_ACCEPTALLY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            Packet allyList_reqSend = new Packet(PacketType.CM_ALLYLIST);
            SendData(allyList_reqSend);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_DENYALLY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            Packet allyList_reqSend = new Packet(PacketType.CM_ALLYLIST);
            SendData(allyList_reqSend);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_DISMISSALLY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            Packet allyList_reqSend = new Packet(PacketType.CM_ALLYLIST);
            SendData(allyList_reqSend);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Applies a status change to the first ally with the given user index. The allied status only
    /// posts a notice. The two waiting statuses post a notice and reset the slot to its default
    /// value. The alliance view is reinitialised only when it is the current state. If no ally
    /// matches, nothing happens.
    /// </summary>
    void NM_CHANGEALLY(Packet p)
    {
        int result = p.ReadInt();
        if (result != 0)
        {
            UserInfoScript.SetError(result);
        }
        else
        {
            long useridx = p.ReadLong();
            int status = p.ReadInt();
            for (int i = 0; i < UserInfoScript.Alliance.Length; i++)
            {
                if (UserInfoScript.Alliance[i].useridx == useridx)
                {
                    UserInfoScript.Alliance[i].status = status;
                    switch ((ConquerViewScript.ALLYSTATUS)status)
                    {
                        case ConquerViewScript.ALLYSTATUS.eALLIED:
                            {
                                ScheduleNotifyScript.AddMsg(UserInfoScript.Alliance[i].name + " " + Language.Get("has accepted the invitation"));
                            }
                            break;
                        case ConquerViewScript.ALLYSTATUS.eWaitForReply:
                            {
                                ScheduleNotifyScript.AddMsg(UserInfoScript.Alliance[i].name + " " + Language.Get("has denied the invitation"));
                                Array.Clear(UserInfoScript.Alliance, i, 1);
                            }
                            break;
                        case ConquerViewScript.ALLYSTATUS.eWaitForAccept:
                            {
                                ScheduleNotifyScript.AddMsg(UserInfoScript.Alliance[i].name + " " + Language.Get("has dismissed the alliance"));
                                Array.Clear(UserInfoScript.Alliance, i, 1);

                            }
                            break;
                    }
                    GameObject alliaceCtrl = GameObject.Find("Alliance View");
                    if (StateChange.getInst().getCur() == alliaceCtrl)
                    {
                        alliaceCtrl.GetComponent<ConquerViewScript>().init();
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// The first achievement load after login only updates the mission mark and clears bFirstLoad.
    /// Later loads refresh the achievement view. Whatever the result, an active LordOfD status
    /// starts the armageddon effect once, guarded by bshake.
    /// </summary>
    void SM_GETACHIEVEMENT(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            for (int i = 0; i < recvCount; i++)
            {
                UserInfoScript.Achieve[i].Read(ref p);
            }

            if (user.bFirstLoad == true)
            {
                MainScript main = MainScript.instance;
                main.checkMissionExclamation();
                user.bFirstLoad = false;
            }
            else
            {
                user.SetAchieve();
            }
        }
        else
        {
            UserInfoScript.SetError(result);
        }

        if (UserInfoScript.LordOfD.status == 1 && !UserInfoScript.bshake)
        {
            user.SetStartArmageddon();
            UserInfoScript.bshake = true;
        }
    }
    /// <summary>
    /// The finance after the reward is read into a separate record and compared with the stored one
    /// before replacing it. Only positive differences are listed. Example: gold 1000 before and
    /// 1250 after adds a gold line of 250. The achievement list is requested again.
    /// </summary>
    void SM_COMPLETEACHIEVEMENT(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stFinance afterReward = new stFinance();
            afterReward.Read(ref p);
            string message = Language.Get("Reward");
            if (afterReward.gold - UserInfoScript.userInfo.finance.gold > 0)
                message += "\r\n" + Language.Get("Gold") + " " + (afterReward.gold - UserInfoScript.userInfo.finance.gold).ToString();
            if (afterReward.nuke - UserInfoScript.userInfo.finance.nuke > 0)
                message += "\r\n" + Language.Get("Nuke") + " " + (afterReward.nuke - UserInfoScript.userInfo.finance.nuke).ToString();
            if (afterReward.crystal - UserInfoScript.userInfo.finance.crystal > 0)
                message += "\r\n" + Language.Get("Crystal") + " " + (afterReward.crystal - UserInfoScript.userInfo.finance.crystal).ToString();
            MsgPopupScript.instance.setMessage(message);
            Packet getAchievement_reqSend = new Packet(PacketType.CM_GETACHIEVEMENT);
            SendData(getAchievement_reqSend);
            UserInfoScript.userInfo.finance = afterReward;
            
         }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Clears every wall slot before filling the first recvCount, so no old posts remain. The view
    /// is refreshed through SetMailList.
    /// </summary>
    void SM_GETWALL(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            System.Array.Clear(UserInfoScript.PostWall, 0, UserInfoScript.PostWall.Length);
            for (int i = 0; i < recvCount; i++)
            {
                UserInfoScript.PostWall[i].Read(ref p);
            }
            user.SetMailList();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Result -1 is its own case with a dedicated message, and other nonzero results are errors. On
    /// success the AP value follows the finance block.
    /// </summary>
    void SM_RECHARGEAP(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetAP(p.ReadInt(), 0);
            MsgPopupScript.instance.setMessage(Language.Get("AP has been Recharged"));
        } else if(result == -1)
        {
            GameObject.Find("MsgPopup").GetComponent<MsgPopupScript>().setMessage(
                        Language.Get("You have FULL AP"));
        } else
        {
            UserInfoScript.SetError(result);
        }
    }
	void NM_NEWPOST(Packet p)
	{
		int result = p.ReadInt();
		if (result == 0)
		{
			user.SetNewPost(true);
		}
		else
		{
			UserInfoScript.SetError(result);
		}
	}

    /// <summary>
    /// The popup names gold when its computed value is positive, and nuke otherwise, so one
    /// purchase reports one resource.
    /// </summary>
    void SM_BUYRESOURCE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            stFinance now = UserInfoScript.userInfo.finance;
            UserInfoScript.userInfo.finance.Read(ref p);
            now.gold = UserInfoScript.userInfo.finance.gold - now.gold;
            now.nuke = UserInfoScript.userInfo.finance.nuke - now.nuke;

            string message = (now.gold > 0) ? (now.gold + " " + Language.Get("Gold")) : (now.nuke + " " + Language.Get("Nuke"));
            message += "\n" + Language.Get("Purchased");
            MsgPopupScript.instance.setMessage(message);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Checks the device identifier captured in Start before parsing. When it is empty, the handler
    /// shows an error and returns with lobby mode still on. On success the servers are appended to
    /// ServerSelectScript.serverList and lobby mode ends. Busy and the indicator are cleared and
    /// the socket is closed, so the next Connect sends a login.
    /// </summary>
    void SM_SERVERLIST(Packet p)
    {
        int result = p.ReadInt();
        if(deviceid.Equals("") == true) {
            MsgPopupScript.instance.setError(44444);
            return;
        }
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            for (int i = 0; i < recvCount; i++)
            {
                stServerInfo temp = new stServerInfo();
                temp.Read(ref p);
                ServerSelectScript.serverList.Add(temp);
            }
            user.SetServerList();
            bLobbyConnect = false;
            isBusy = false;
            connectingProg.setEnabled(false);
            Shutdown();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Receiving the property data completes the login data through LoginDataAllReceived.
    /// </summary>
    void SM_GETPROPERTY(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.PPT.Read(ref p);
            user.LoginDataAllReceived();
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }

    /// <summary>
    /// When the page has no entries, the previous rank array stays in place. SetRanking still runs
    /// with the page and the player's own ranking.
    /// </summary>
    void SM_RANKING(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int page = p.ReadInt();
            int myranking = p.ReadInt();
            int recvCount = p.ReadInt();

            if (recvCount > 0)
            {
                RankViewScript.rank = null;
                RankViewScript.rank = new stRank[recvCount];
                for (int i = 0; i < recvCount; i++)
                {
                    RankViewScript.rank[i].Read(ref p);
                }
            }
            user.SetRanking(page, myranking);
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }

    void SM_DELETECASTLE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            // network success delete castle
            // reset data && goto title
            user.resetUpdateFlags();
            MsgPopupScript.instance.setError(60000);
        }
        else
        {
            // errmessage
            MsgPopupScript.instance.setError(result);
        }
    }

    /// <summary>
    /// No result code; the armageddon state is read directly.
    /// </summary>
    void SM_ARMAGEDDONSTATE(Packet p)
    {
        ArmageddonInfoScript.info.Read(ref p);
        user.SetArmageddonInfo();
    }

    /// <summary>
    /// win is a 1-based index into ResearchViewScript.szEle, so win 1 names element 0.
    /// </summary>
    void NM_ENDARMAGEDDON(Packet p)
    {
        int win = p.ReadInt();
        string msg = string.Format(Language.Get("endarmageddonnoti"), Language.Get(ResearchViewScript.szEle[win - 1]));
        MsgPopupScript.instance.setMessage(msg);
    }
    /// <summary>
    /// crown is read only to keep the reader aligned. The medal line is added only when medal is
    /// above zero.
    /// </summary>
    void NM_ARMAGEDDONREWARD(Packet p)
    {
        int medal = p.ReadInt();
        int crown = p.ReadInt();
        UserInfoScript.userInfo.finance.Read(ref p);
        string message = Language.Get("endarmageddonreward") + "\n";
        if (medal > 0)
        {
            message += Language.Get("Medal awarded");
        }
        MsgPopupScript.instance.setMessage(message);
    }
    void NM_ANNOUNCEMENT(Packet p)
    {
        string changeLog = p.ReadString();
        user.SetNotice(changeLog);
    }
    /// <summary>
    /// Sent in the login packet. It holds a fixed default string until onRemoteOK stores a token.
    /// </summary>
    string pushToken = "denyRemotePush";
    public void onRemoteOK(string token)
    {
        pushToken = token;
    }
    public void onRemoteFail(string msg)
    {
    }

    /// <summary>
    /// Pushed finance update with no result code.
    /// </summary>
    void NM_UPDATEFINANCE(Packet p)
    {
        UserInfoScript.userInfo.finance.Read(ref p);
    }
    /// <summary>
    /// On success the key string is always read. A second string, the URL base, is read only for
    /// one client OS, so the payload differs by platform. The crystal shop is then told to start
    /// the purchase.
    /// </summary>
    void SM_CHECKPURCHASESTATE(Packet p)
    {
        int result = p.ReadInt();
        if(result == 0) {
            CrystalShopScript.ANDROID_PUBLICKEY = p.ReadString();
            if (TitleScript.clientOS == eClientOS.eClientOS_Android_Mobiliance)
            {
                mobilianceURL = p.ReadString();
            }
            GameObject.Find("CrystalShop").GetComponent<CrystalShopScript>().SetStartPurchase();
        }
        else
        {
            MsgPopupScript.instance.setMessage(Language.Get("checkpurchaseerror"));
        }
    }
    /// <summary>
    /// Builds the payment URL from the stored base, the order number and the selected server's real
    /// name, then re-enables state changes.
    /// </summary>
    void SM_PREPAREPURCHASE_MOBILIANCE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            string ordernumber = p.ReadString();
            string url = mobilianceURL + "?p1=" + ordernumber + "&p2=" + ServerSelectScript.selectedServer.realName;
            StateChange.getInst().setEnable(true);
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
    /// <summary>
    /// After finance come a count of collected castles and their user indices. Each known ally gets
    /// the shared remaining time, and unknown indices are skipped. The indices are read only when
    /// Alliance exists.
    /// </summary>
    void SM_COLLECTALLALLIANCE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int remainTime = p.ReadInt();
            int gold = p.ReadInt();
            int nuke = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            int cnt = p.ReadInt();
            Debug.Log("collectall gold:" + gold + "nuke:" + nuke + "cnt:" + cnt);
            if (cnt > 0 && UserInfoScript.Alliance != null)
            {
                for (int i = 0;i < cnt;i++ )
                {
                    long castleIdx = p.ReadLong();
                    int index = Array.FindIndex(UserInfoScript.Alliance, delegate(stAlly r) { return r.useridx == castleIdx; });
                    if (index >= 0)
                        UserInfoScript.Alliance[index].SetRemainTime(remainTime);
                }
            }
            string message = string.Format(Language.Get("allcollectnoti"),cnt);
            message += "\n+"+gold + " " + Language.Get("Gold") + "\n+"+nuke + " " + Language.Get("Nuke");
            MsgPopupScript.instance.setMessage(message);
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }

    /// <summary>
    /// No result code. A count of zero or less returns before anything is allocated.
    /// </summary>
    void NM_MONSTER(Packet p)
    {
        int recvCount = p.ReadInt();
        if (recvCount <= 0)
            return;

        stAvailMon[] newMonsters = new stAvailMon[recvCount];
        for (int i = 0; i < recvCount; i++)
            newMonsters[i].Read(ref p);
        user.updateOwnMon(newMonsters);
    }

    /// <summary>
    /// The message is stored for the battle view first. When no raid boss attack is running, it is
    /// shown at once and the stored copy is cleared. During an attack it stays for
    /// BattleViewScript. The splitting for some languages only writes to the log.
    /// </summary>
    void NM_ERRORMESSAGE(Packet p)
    {
        string message = p.ReadString();
        BattleViewScript.BossAttackMsg = message;
        Debug.Log("msg" + message);
        if (Language.lang == "jp" || Language.lang == "chs" || Language.lang == "cht")
        {
            string[] saESPLIT = message.Split('\r');
            foreach (string __string in saESPLIT)
            {
                Debug.Log(__string);
                string[] saJSPLIT = __string.Split(' ');
                foreach (string jstring in saJSPLIT)
                {
                    Debug.Log(jstring);
                }
            }
        }

        if (BattleViewScript.bRaidBossAttack == false)
        {
            MsgPopupScript.instance.setMessage(message);
            BattleViewScript.BossAttackMsg =string.Empty;
        }
    }
    /// <summary>
    /// On success, the product id and name go to a Java method on the current Unity activity, which
    /// starts the platform purchase screen.
    /// </summary>
    void SM_PREPAREPURCHASE_TSTORE(Packet p)
    {
        int result = p.ReadInt();
        if(result == 0)
        {
            string productId = p.ReadString();
            string productName = p.ReadString();
            Debug.Log("unity-popPurchase-1");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("initTstoreActivity", productId, productName);
            Debug.Log("unity-popPurchase-2");
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
    /// <summary>
    /// Same layout as SM_PURCHASE: cash and finance on success, only the result on failure.
    /// </summary>
    void SM_PURCHASEANDROID_TSTORE(Packet p)
    {
        int result = p.ReadInt();
        if(result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetPurchase(0, cash);

        }else
        {
            user.SetPurchase(result);
        }
    }
    /// <summary>
    /// Calls the same activity method as the handler above, with a product id and name.
    /// </summary>
    void SM_PREPAREPURCHASE_OZSTORE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            string productId = p.ReadString();
            string productName = p.ReadString();
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("initTstoreActivity", productId, productName);
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
    /// <summary>
    /// Same layout as SM_PURCHASE. The result is logged before it is examined.
    /// </summary>
    void SM_PURCHASEANDROID_OZSTORE(Packet p)
    {
        int result = p.ReadInt();
        Debug.Log("TTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTTT   "+result);
        if (result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetPurchase(0, cash);

        }
        else
        {
            user.SetPurchase(result);
        }
    }

    /// <summary>
    /// The payload is only the result. Success asks the crystal shop to start the in-app market
    /// flow.
    /// </summary>
    void SM_PREPAREPURCHASE_GLOBALGOOGLEMARKET(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            Debug.Log("prepare: InitGoogleMarket");
            GameObject.Find("CrystalShop").GetComponent<CrystalShopScript>().InitGoogleMarket();
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
    void SM_PURCHASEANDROID_GLOBALGOOGLEMARKET(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetPurchase(0, cash);

        }
        else
        {
            user.SetPurchase(result);
        }
    }

	/// <summary>
	/// No result code; the raid info is read and handed to SetRaidInfo.
	/// </summary>
	void SM_GETRAIDSTATE(Packet p)
	{
		UserInfoScript.RaidInfo.Read(ref p);
		user.SetRaidInfo();
	}
	
	/// <summary>
	/// Reads the buffs into ArtifactPopupScript's static store, then opens the popup found by name.
	/// </summary>
	void SM_GETBUFFS(Packet p)
	{
		
		ArtifactPopupScript._buffs.Read(ref p);
		GameObject.Find("ArtifactPopup").GetComponent<ArtifactPopupScript>().Open();
	}

	//android

    void SM_PURCHASEANDROID_MOBAGE(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetPurchase(0, cash);

        }
        else
        {
            user.SetPurchase(result);
        }
    }


    /// <summary>
    /// This notice has no result field. result is fixed at 0, so SetRate always runs.
    /// </summary>
    void NM_CANVOTE(Packet p)
    {
        int result = 0;
        if (result == 0)
        {
            user.SetRate();
        }
        else
        {
            UserInfoScript.SetError(result);
        }

    }

    /// <summary>
    /// Registered so the reply is consumed and, like any reply other than the AP sync, clears
    /// isBusy. Its body is left unread.
    /// </summary>
    void SM_GETEULA(Packet p)
    {

    }

    void SM_AGREEEULA(Packet p)
    {

    }

    /// <summary>
    /// This flow passes only a payment id to the activity method.
    /// </summary>
    void SM_PREPAREPURCHASE_OLLEH(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            string paymentId = p.ReadString();
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("initTstoreActivity", paymentId);
        }
        else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
    void SM_PURCHASEANDROID_OLLEH(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            user.SetPurchase(0, cash);
        }
        else
        {
            user.SetPurchase(result);
        }
    }

    /// <summary>
    /// Reallocates MAX_ALLIANCE slots and opens the recommend popup when there are matches. With no
    /// matches it shows a notice. If the tutorial is at the conquer-window step, it also marks that
    /// step finished and reopens the tutorial popup.
    /// </summary>
    void SM_GETMATCHINGALLY(Packet p)
    {
        int result = p.ReadInt();
        if(result == 0)
        {
            int recvCount = p.ReadInt();
            RecommandPopupScript.Match_ally_list = null;
            RecommandPopupScript.Match_ally_list = new stGetMatchingAllyInfo[RecommandPopupScript.MAX_ALLIANCE];
            if(recvCount > 0)
            {
                for (int i = 0;i<recvCount;i++)
                {
                    RecommandPopupScript.Match_ally_list[i].Read(ref p);
                }
                recommendPopup.Open();
                recommendPopup.init_list(recvCount);
            }
            else
            {
                string message = Language.Get("MATCHINGALLY Nothing");
                if (!TutorialScript.tutorial_complete)
                {
                    if (TutorialPopupScript.tutorial_step == TutorialPopupScript.TUTORIAL_STEP.TUTORIAL_STEP_CONQUEREWINDOW)
                    {
                        tutoPopup.tutorial_step_finish = true;
                        tutoPopup.Open(TutorialPopupScript.tutorial_step);
                    }
                    
                }
                GameObject.Find("MsgPopup").GetComponent<MsgPopupScript>().setMessage(message);
            }
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// The split only writes to the log; the whole message is queued as one notice.
    /// </summary>
    void NM_CHANGEDRANKININFO(Packet p)
    {
        string message = p.ReadString();

        Debug.Log("NM_CHANGEDRANKININFO : "+message);
        if(Language.lang.Equals("jp") || Language.lang.Equals("chs") || Language.lang.Equals("cht"))
		{
            string[] buf = message.Split(':');
			foreach(string  value in buf)
           		Debug.Log(" / "+value);
		}
        ScheduleNotifyScript.AddMsg(message);
    }

    /// <summary>
    /// A successful reply logs the user out.
    /// </summary>
    void SM_SEEKASYLUM(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            user.logout();
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    /// <summary>
    /// Four vote counts, one per slot, initialise the change popup.
    /// </summary>
    void SM_PREPAREASYLUM(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int[] votecount = new int[4];
            for (int i = 0; i < 4; i++)
                votecount[i] = p.ReadInt();
            changepopup.init(votecount);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }
    void SM_RALRATIAGIFT(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int cash = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            string message = Language.Get("Free Gem") + "\n" + cash.ToString() + " " + Language.Get("Crystal");
            MsgPopupScript.instance.setMessage(message);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Failure is silent; only a successful reply updates the total.
    /// </summary>
    void SM_GETNEWMAILCOUNTS(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int totalcount = p.ReadInt();
            UserInfoScript.userInfo.newmsg.total = totalcount;
        }
    }

    /// <summary>
    /// Four maximum research levels in slot order.
    /// </summary>
    void NM_RESEARCHMAXLV(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            for (int i = 0; i < 4; i++)
                UserInfoScript.ResearchMaxLvs[i] = p.ReadInt();
        } else
            UserInfoScript.SetError(result);
    }

    /// <summary>
    /// Buff info comes before finance. The buff list and a success popup follow.
    /// </summary>
    void SM_BUYCASHBUFF(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.cashbuff_info.Read(ref p);
            UserInfoScript.userInfo.finance.Read(ref p);
			user.UpdateBuffList();
            MsgPopupScript.instance.setMessage(Language.Get("defense_cashbuff Success"));
        } else
            UserInfoScript.SetError(result);
    }

    void NM_CASHBUFFINFO(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.cashbuff_info.Read(ref p);
            user.UpdateBuffList();
        }
        else
            UserInfoScript.SetError(result);
    }

    /// <summary>
    /// The first int is the item count, not a result code. Items are appended to cashbuff_list_info
    /// without clearing it.
    /// </summary>
    void SM_GETCASHBUFFLIST(Packet p)
    {
        int result = p.ReadInt();
        Debug.Log("max_cnt : " + result);
        for (int i = 0; i < result; i++)
        {
            stCashBuffListInfo recvInfo = new stCashBuffListInfo();
            recvInfo.Read(ref p);
            UserInfoScript.cashbuff_list_info.Add(recvInfo);
        }
        user.PrepareCashList();
    }

    void NM_WEAKNATION(Packet p)
    {
        UserInfoScript.weaknation = p.ReadInt();
    }
	
    /// <summary>
    /// Always reads 20 rank entries into the static array, then initialises the rank page.
    /// </summary>
    void SM_GETARMARANK(Packet p)
    {
        int result = p.ReadInt();
        if( result == 0)
        {
            for (int i=0;i<20;i++)
            {
                ArmageddonRankviewScript.userinfo[i].Read(ref p);
            }
            arma_rank_page.init();
        }else
        {
            MsgPopupScript.instance.setError(result);
        }
    }
	
	/// <summary>
	/// The nation wall record is read into a local variable before SetNationWallList runs.
	/// </summary>
	void SM_GETNATIONWALL(Packet p)
	{
        int result = p.ReadInt();
        Debug.Log("result : " + result);
        if(result == 0)
        {
            stNationWall votebox = new stNationWall();
            votebox.Read(ref p);
            user.SetNationWallList();
        }
        else
            MsgPopupScript.instance.setError(result);
	}
	/// <summary>
	/// Stores the cool-down, then requests the nation wall again through MainScript.net rather than
	/// this instance.
	/// </summary>
	void SM_WRITENATIONWALL(Packet p)
	{
	    int result = p.ReadInt();
        if(result == 0)
        {
            WallView_Nation_Script.cool_time = p.ReadInt();
            Packet check = new Packet(PacketType.CM_GETNATIONWALL);
            MainScript.net.SendData(check);
        }
        else
            MsgPopupScript.instance.setError(result);
	}
	/// <summary>
	/// The current position is read before the next one, and then the official view is initialised.
	/// </summary>
	void SM_GETPOSITIONINFO(Packet p)
	{
        int result = p.ReadInt();
        if(result == 0)
        {
            UserInfoScript.my_castle_position.Read(ref p);
            UserInfoScript.next_castle_position.Read(ref p);
			official_view.init_nextpos_info();
        }
        else
            MsgPopupScript.instance.setError(result);
	}
	/// <summary>
	/// The position is incremented locally before finance is read and the next position info is
	/// requested.
	/// </summary>
	void SM_BUYCASTLEPOSITION(Packet p)
	{
		
        int result = p.ReadInt();
        if(result == 0)
        {
            UserInfoScript.userInfo.castle.position++;
            UserInfoScript.userInfo.finance.Read(ref p);
            Packet nextpositioninfo = new Packet(PacketType.CM_GETPOSITIONINFO);
            MainScript.net.SendData(nextpositioninfo);
        }
        else
            MsgPopupScript.instance.setError(result);
	}
    /// <summary>
    /// Appends to cashcard_list_info without clearing it, then PrepareCashList runs.
    /// </summary>
    void SM_GETCASHCARDLIST(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            int recvCount = p.ReadInt();
            Debug.Log(result + "/" + recvCount);
            for (int i = 0; i < recvCount; i++)
            {
                stCashCardListInfo recv = new stCashCardListInfo();
                recv.Read(ref p);
                UserInfoScript.cashcard_list_info.Add(recv);
            }
            user.PrepareCashList();
        }
        else
            MsgPopupScript.instance.setError(result);
    }
    void SM_BUYCASHCARD(Packet p)
    {
        int result = p.ReadInt();
        if (result == 0)
        {
            MsgPopupScript.instance.setMessage("success");
        }
        else
            MsgPopupScript.instance.setError(result);
    }
    /// <summary>
    /// Same reward layout as SM_COLLECT, but it restarts the capital timer instead of a castle
    /// timer.
    /// </summary>
    void SM_COLLECTCAPITAL(Packet p)
    {
        Debug.Log("SM_COLLECTCAPITAL");
        int result = p.ReadInt();
        if (result == 0)
        {
            UserInfoScript.capital_name = Language.Get("Capital_name");
            Debug.Log("UserInfoScript.capital_name : " + UserInfoScript.capital_name);
            int remainTime = p.ReadInt();
            int gold = p.ReadInt();
            int nuke = p.ReadInt();
            UserInfoScript.userInfo.finance.Read(ref p);
            Debug.Log(UserInfoScript.capital_name + " / " + remainTime + " / " + gold + " / " + nuke + " / ");
            UserInfoScript.SetRemainTime_capital(remainTime);
            user.SetCollect(gold, nuke);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Values 1 to 3 select a nation name; any other value leaves the previous name.
    /// </summary>
    void SM_GETCAPITALINFO(Packet p)
    { 
        int result = p.ReadInt();
        if( result == 0)
        {
            UserInfoScript.rank1_nation = p.ReadInt();
            switch(UserInfoScript.rank1_nation)
            {
                case 1:     UserInfoScript.rank1_nation_name = "Fire";break;
                case 2:     UserInfoScript.rank1_nation_name = "Water";break;
                case 3:     UserInfoScript.rank1_nation_name = "Earth";break;
            }

			UserInfoScript.capital_name = Language.Get("Capital_name");

            int remainTime = p.ReadInt();
            UserInfoScript.SetRemainTime_capital(remainTime);
            Debug.Log("lastwinnation : " + UserInfoScript.rank1_nation + "capital_name : " + UserInfoScript.capital_name);
        }
        else
        {
            UserInfoScript.SetError(result);
        }
    }

    /// <summary>
    /// Only result 3 sets default_data, and it only ever sets it to true. read_check_version is set
    /// for every reply.
    /// </summary>
    void SM_CHECKVER(Packet p)
    {
        int result = p.ReadInt();
        Debug.Log("UserInfoScript.default_data : " + UserInfoScript.default_data);
        if (result == 3)
        {
            UserInfoScript.default_data = true;
        }
        UserInfoScript.read_check_version = true;
        Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!! result : " + result + "UserInfoScript.default_data : " + UserInfoScript.default_data);
    }
    #endregion
}
