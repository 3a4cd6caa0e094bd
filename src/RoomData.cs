/*
 * Holds the table's state as a lazily created singleton: five seat records indexed by client seat,
 * the turn, dealer and pot figures, and the offset between server and client seat numbers. Server
 * seat numbers pass through ToClientSeat, which puts the user's server seat at client seat 2. When
 * the local user sits, MakeUserSit rotates every seat with RearrangeSeats so that rule holds, and
 * the offset is updated to match. The user's own actions go to the table's extension as rae
 * commands, while broadcasts only update the records. Each change is mirrored to the
 * IngameController when one exists.
 */
using System.Collections;
using UnityEngine;

// table model: 5 client seats (user always at seat 2), server seats 0-based here (callers subtract 1)
public class RoomData
{
    public enum _GAME_STATE { ROUND_STARTING = 1, ROUND_GOING_ON = 2, TURN_CHANGE = 3, SIDE_SHOW = 4, RESULT_DISPLAY = 5 };
    public delegate void ProfilePicCallBack(Sprite pic, int sitId);

    private static RoomData _instance = null;
    /// <summary>
    /// Index is the client seat; NewSit and RearrangeSeats keep each record's ClientSitId equal to
    /// its index.
    /// </summary>
    private SitData[] sitList = new SitData[5];
    /// <summary>
    /// Stays -1 until the first rotation sets it; until then ToClientSeat and RearrangeSeats treat
    /// it as 2.
    /// </summary>
    private int userServerSeat;     // server seat shown at client seat 2, -1 unknown

    public int room_id = -1;
    public string room_name = string.Empty;
    public string xt_name = string.Empty;

    public int pot_value, chaal_chips, chaal_limit, blind_limit, boot_chips, pot_max_limit, recon_cnt, forceBlindState;
    public float fullTurnTime, sideShowTime;
    public _GAME_STATE GameState;
    public bool isRoomReady, isUserStandUp;

    public int CurTurnSit { get; private set; }
    public int lastTurnSitId { get; private set; }
    public int DealerSit { get; private set; }

    public static RoomData GetInstance()
    {
        if (_instance == null)
        {
            _instance = new RoomData();
            _instance.PurgeData();
        }
        return _instance;
    }

    public void PurgeData()
    {
        for (int i = 0; i < 5; i++)
        {
            sitList[i] = NewSit(i);
        }
        userServerSeat = -1;
        CurTurnSit = lastTurnSitId = DealerSit = -1;
        pot_value = chaal_chips = chaal_limit = blind_limit = boot_chips = pot_max_limit = recon_cnt = forceBlindState = 0;
        fullTurnTime = sideShowTime = 0f;
        // 0 matches none of the named states, which start at 1.
        GameState = 0;
        isRoomReady = false;
        isUserStandUp = false;
    }

    private SitData NewSit(int sitId)
    {
        SitData sit = new SitData();
        sit.ClientSitId = sitId;
        // ActualtSitId holds the server seat, -1 while the seat is empty.
        sit.ActualtSitId = -1;
        return sit;
    }

    private IngameController UI()
    {
        return IngameController.GetInstance();
    }

    /// <summary>
    /// Without an SFServerHelper instance the command is dropped without notice.
    /// </summary>
    private void Send(string cmd, Hashtable param)
    {
        if (SFServerHelper.GetInstance() != null)
        {
            SFServerHelper.GetInstance().SendExtMsg(cmd, param, xt_name);
        }
    }

    // client seat = (serverSeat - userServerSeat + 7) % 5, identity until the user's seat is known
    private int ToClientSeat(int serverSeat)
    {
        if (serverSeat < 0 || serverSeat > 4)
        {
            return -1;
        }
        // Example: with the user on server seat 4, server seat 4 gives (4-4+7)%5 = 2 and server
        // seat 0 gives 3; with the offset unknown, (s-2+7)%5 = s.
        return (serverSeat - (userServerSeat < 0 ? 2 : userServerSeat) + 7) % 5;
    }

    public SitData GetSitData(int sitId)
    {
        // An out-of-range id gets a new record tied to no seat, so values written to it are not
        // stored.
        return (sitId >= 0 && sitId < 5) ? sitList[sitId] : NewSit(-1);
    }

    public int GetSitIndex(string userId)
    {
        for (int i = 0; i < 5; i++)
        {
            if (!sitList[i].isEmpty && sitList[i].user_id == userId)
            {
                return i;
            }
        }
        return -1;
    }

    public int checkPlayerExist(string userId)
    {
        return GetSitIndex(userId);
    }

    public int MakeUserSit(string userId, int serverSeatId, int chips)
    {
        int sitId = ToClientSeat(serverSeatId);
        // Fails when the server seat is out of range or another user holds the seat; a seat the
        // same user already holds is reused.
        if (sitId == -1 || (!sitList[sitId].isEmpty && sitList[sitId].user_id != userId))
        {
            return -1;
        }
        int oldSit = GetSitIndex(userId);
        // A user changing seats has the old seat cleared (ClearSitData ignores -1 when the user
        // was not seated) and gets a new record, so earlier card and stats state is dropped.
        if (oldSit != sitId)
        {
            ClearSitData(oldSit);
            sitList[sitId] = NewSit(sitId);
            sitList[sitId].isEmpty = false;
            sitList[sitId].user_id = userId;
            sitList[sitId].ActualtSitId = serverSeatId;
        }
        SitData sit = sitList[sitId];
        sit.chip_count = chips;
        if (UI() != null)
        {
            UI().ActivateSitForNewUser(sitId, sit);
        }
        // the user joining the table (not coming back from stand up, where the caller rearranges) turns to seat 2
        if (userId == GameData.GetInstance().userMetaData.id && !isUserStandUp)
        {
            // Example: the user lands on client seat 4 with the offset unknown; shift (7-4)%5 = 3
            // moves it to (4+3)%5 = 2, and RearrangeSeats sets the offset to server seat 4.
            RearrangeSeats((7 - sitId) % 5);
            sitId = 2;
        }
        return sitId;
    }

    // rotates every seat by shift places
    public void RearrangeSeats(int shift)
    {
        // Brings any integer into 0-4, for example -1 becomes 4, so the modulo below never sees a
        // negative.
        shift = ((shift % 5) + 5) % 5;
        SitData[] moved = new SitData[5];
        for (int i = 0; i < 5; i++)
        {
            // Records move whole, so each player's data follows the player to the new seat.
            moved[(i + shift) % 5] = sitList[i];
            sitList[i].ClientSitId = (i + shift) % 5;
        }
        sitList = moved;
        // Subtracting shift keeps ToClientSeat in step with the rotation: every server seat now
        // maps shift places further on.
        userServerSeat = ((userServerSeat < 0 ? 2 : userServerSeat) - shift + 5) % 5;
        CurTurnSit = CurTurnSit == -1 ? -1 : (CurTurnSit + shift) % 5;
        lastTurnSitId = lastTurnSitId == -1 ? -1 : (lastTurnSitId + shift) % 5;
        DealerSit = DealerSit == -1 ? -1 : (DealerSit + shift) % 5;

        // With shift 0 nothing moved and the UI is left alone; otherwise every seat view is
        // cleared and the occupied ones are redrawn with card status and any fetched picture.
        if (UI() != null && shift != 0)
        {
            for (int i = 0; i < 5; i++)
            {
                UI().ClearSitForUserLeave(i, sitList[i], true);
                if (!sitList[i].isEmpty)
                {
                    UI().ActivateSitForNewUser(i, sitList[i]);
                    UI().SitListWorld[i].SetCardStatus(sitList[i]);
                    if (sitList[i].profilePic != null)
                    {
                        UI().SetPlayerPicture(i, sitList[i]);
                    }
                }
            }
        }
    }

    public void SetCurTurn(int serverSeat)
    {
        // The previous turn is kept so SetTimerForTurnSit can stop that seat's timer; an
        // out-of-range server seat leaves the turn at -1.
        lastTurnSitId = CurTurnSit;
        CurTurnSit = ToClientSeat(serverSeat);
    }

    public void SetTimerForTurnSit(float timeLeft)
    {
        if (CurTurnSit == -1)
        {
            return;
        }
        // The time is stored even for an empty seat; only the UI step needs an occupant.
        sitList[CurTurnSit].mainTimerTimeLeft = timeLeft;
        if (UI() != null && !sitList[CurTurnSit].isEmpty)
        {
            if (lastTurnSitId != -1 && lastTurnSitId != CurTurnSit)
            {
                UI().SitListWorld[lastTurnSitId].timer.StopTimer();
            }
            UI().SitListWorld[CurTurnSit].activateSit(timeLeft, false);
        }
    }

    public void SetDealer(int serverSeat)
    {
        DealerSit = ToClientSeat(serverSeat);
    }

    public bool[] GetSitStatusList()
    {
        bool[] status = new bool[5];
        for (int i = 0; i < 5; i++)
        {
            status[i] = !sitList[i].isEmpty;
        }
        return status;
    }

    private bool IsActive(SitData sit)
    {
        // Seated, dealt in and not folded; GetActiveSeatCount and GetLastActiveSit both count on
        // this.
        return !sit.isEmpty && sit.isCardGiven && !sit.isFolded;
    }

    public int GetActiveSeatCount()
    {
        int count = 0;
        foreach (SitData sit in sitList)
        {
            if (IsActive(sit))
            {
                count++;
            }
        }
        return count;
    }

    // the active player playing just before the user (turns go up the client seats)
    public SitData GetLastActiveSit()
    {
        for (int k = 1; k < 5; k++)
        {
            // k = 1..4 visits client seats 1, 0, 4, 3 in that order and never the user's seat 2.
            SitData sit = sitList[(2 - k + 5) % 5];
            if (IsActive(sit))
            {
                return sit;
            }
        }
        return null;
    }

    public void SetSitCardStatus(int sitId, SitManager._CARD_STATUS status)
    {
        SitData sit = GetSitData(sitId);
        sit.cardStatus = status;
        sit.isCardGiven = status != SitManager._CARD_STATUS.NOT_GIVEN;
        sit.isFolded = status == SitManager._CARD_STATUS.FOLDED;
        // Folding leaves isCardSeen as it was, so a player who saw the cards and then folded still
        // reads as seen.
        if (status != SitManager._CARD_STATUS.FOLDED)
        {
            sit.isCardSeen = status == SitManager._CARD_STATUS.SEEN;
        }
    }

    public void ResetSeatStatus()
    {
        foreach (SitData sit in sitList)
        {
            SetSitCardStatus(sit.ClientSitId, SitManager._CARD_STATUS.NOT_GIVEN);
            sit.last_chaal_amount = 0;
            sit.usr_round_count = 0;
            sit.mainTimerTimeLeft = 0f;
        }
    }

    public void SetSitData(string userId, string name, string picUrl, int chips, int xp, int level, SitData._PlayerStausData overallData, SitData._PlayerStausData tableData)
    {
        int sitId = GetSitIndex(userId);
        if (sitId == -1)
        {
            return;
        }
        SitData sit = sitList[sitId];
        sit.fname = name;
        sit.chip_count = chips;
        sit.xp = xp;
        sit.level = level;
        sit.OverallStatusData = overallData;
        sit.TableStatusData = tableData;
        // Only a non-empty identifier that differs from the last one starts a fetch, so repeated
        // updates do not fetch again.
        if (!string.IsNullOrEmpty(picUrl) && picUrl != sit.picIdentifier)
        {
            sit.picIdentifier = picUrl;
            if (picUrl.StartsWith("http"))
            {
                PhpHelper.GetInstance().FetchHttpPic(picUrl, sitId);
            }
            else
            {
                // The callback's own seat argument is ignored; sit.ClientSitId is read when the
                // picture arrives, so it goes to the seat the record holds then, even after a
                // rotation.
                FbHelper.GetInstance().FetchProfilePic(picUrl, sitId, (pic, oldSitId) => OnProfilePic(pic, sit.ClientSitId));
            }
        }
        if (UI() != null)
        {
            UI().ActivateSitForNewUser(sitId, sit);
        }
    }

    private void OnProfilePic(Sprite pic, int sitId)
    {
        GetSitData(sitId).profilePic = pic;
        if (UI() != null)
        {
            UI().SetPlayerPicture(sitId, GetSitData(sitId));
        }
    }

    public void UpdateSitData(string userId, int chips, int xp, int level)
    {
        int sitId = GetSitIndex(userId);
        if (sitId == -1)
        {
            return;
        }
        sitList[sitId].chip_count = chips;
        sitList[sitId].xp = xp;
        sitList[sitId].level = level;
        // Client seat 2 is the user's, so the user's update also reaches the stored meta and the
        // footer.
        if (userId == GameData.GetInstance().userMetaData.id)
        {
            Hashtable meta = new Hashtable();
            meta["chips"] = chips;
            meta["xp"] = xp;
            meta["level"] = level;
            GameData.GetInstance().userMetaData.UpdateMeta(meta);
        }
        if (UI() != null)
        {
            UI().UpdateSitData(sitId, sitList[sitId]);
            if (sitId == 2)
            {
                UI().UpdateFooterInfo();
            }
        }
    }

    public void UpdatePlayerStatus(string userId, bool isWin, int chipsWon)
    {
        int sitId = GetSitIndex(userId);
        if (sitId == -1)
        {
            return;
        }
        // A loss counts as played only: isWin false with chipsWon 500 adds 0 wins and 0 chips.
        int win = isWin ? 1 : 0;
        SitData sit = sitList[sitId];
        sit.OverallStatusData.total_played++;
        sit.OverallStatusData.total_win += win;
        sit.OverallStatusData.total_chips_won += win * chipsWon;
        sit.TableStatusData.total_played++;
        sit.TableStatusData.total_win += win;
        sit.TableStatusData.total_chips_won += win * chipsWon;
        if (userId == GameData.GetInstance().userMetaData.id)
        {
            GameData.GetInstance().userGameStat.total_won += win;
            GameData.GetInstance().userGameStat.chips_won += win * chipsWon;
        }
    }

    public void ClearSitData(int sitId)
    {
        // Out-of-range ids, including -1 from GetSitIndex, are ignored, so callers need not check
        // first.
        if (sitId < 0 || sitId > 4)
        {
            return;
        }
        sitList[sitId] = NewSit(sitId);
        if (CurTurnSit == sitId)
        {
            CurTurnSit = -1;
        }
        if (UI() != null)
        {
            UI().UpdateFooterInfo();
        }
    }

    public void SetPlayerPacked(int sitId, bool isBroadcast)
    {
        SitData sit = GetSitData(sitId);
        sit.isFolded = true;
        sit.cardStatus = SitManager._CARD_STATUS.FOLDED;
        sit.last_chaal_amount = 0;
        // The user's own fold is sent as rae08; a broadcast of another player's fold only
        // refreshes the footer.
        if (!isBroadcast)
        {
            Send("rae08", new Hashtable());
        }
        else if (UI() != null)
        {
            UI().UpdateFooterInfo();
        }
    }

    public void UserCardSeen(int sitId, bool isBroadcast)
    {
        SitData sit = GetSitData(sitId);
        sit.isCardSeen = true;
        if (sit.cardStatus != SitManager._CARD_STATUS.FOLDED)
        {
            sit.cardStatus = SitManager._CARD_STATUS.SEEN;
        }
        if (!isBroadcast)
        {
            Send("rae09", new Hashtable());
        }
        if (UI() != null && sitId >= 0 && sitId < 5)
        {
            UI().MakeCardSeenForSit(sitId);
        }
    }

    public void UserLeaveTable(string userId, bool isSwitchTable)
    {
        Hashtable param = new Hashtable();
        param["switch_table"] = isSwitchTable ? 1 : 0;
        // switch_table is 1 when leaving to another table; the seat is cleared locally right after
        // sending.
        Send("rae11", param);
        ClearSitData(GetSitIndex(userId));
    }

    public void UserStandup(string userId)
    {
        Send("rae35", new Hashtable());
        // Set before the seat is cleared, so a later MakeUserSit for this user does not rotate the
        // seats; the caller rearranges then.
        isUserStandUp = true;
        int sitId = GetSitIndex(userId);
        if (sitId != -1)
        {
            ClearSitData(sitId);
            if (UI() != null)
            {
                UI().ClearSitForUserLeave(sitId, sitList[sitId], false);
            }
        }
    }
}
