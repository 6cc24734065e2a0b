/*
 * Models a player's ship that is either bought outright or hired, and drives its upkeep from
 * passing game time. The constructor subscribes PassTime to the hours-passed event and
 * unsubscribes when the session closes. For an owned ship, each tick bills every crew payment that
 * has fallen due, and the crew seizes the ship if the player can't pay. For a hired ship, each
 * tick sends rental reminders and bills late days, may throw the player overboard, and sends the
 * captain home a set number of hours after the player steps off. ShipRentalData holds the hire
 * terms, and both classes save their dates and references as separate rows linked by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage {
  public class BoatShip : Boat {
    /// <summary>
    /// Set when the ship is bought or hired, and cleared on sale, return or theft; PassTime does
    /// nothing while it is null, and for a hire it is the start date that reminders are timed from.
    /// </summary>
    private WorldDate shipBought;
    public Character captain;
    public string shipName;
    /// <summary>
    /// Date the next crew payment falls due; only owned ships use it.
    /// </summary>
    private WorldDate nextCrewPayment;

    #region DESIGN VALUES
    /// <summary>
    /// Hours between crew payments, one game month by default.
    /// </summary>
    [Design] private int crewPaymentInterval = WorldDate.hoursPerMonth;
    /// <summary>
    /// Percent of overboard chance added for each day past the rental's restless-crew threshold.
    /// </summary>
    [Design] private int crewRestlessPercentIncrease = 10;
    /// <summary>
    /// Compared against partial hours since the leaving date was stamped, so the ship departs on
    /// the first tick at or past this many hours.
    /// </summary>
    [Design] private int hoursAfterLeavingTillShipDeparts = 4;
    #endregion

    /// <summary>
    /// Non-null only while the ship is hired; PassTime uses its presence to choose rental over
    /// owned handling, and ReturnShip clears it.
    /// </summary>
    private ShipRentalData rentalData;
    
    // Handling disembarking. Whenever the player first leaves a ship location, the date left gets recorded.
    // Once the set number of hours pass after the player leaves, the ship departs and the captain returns home.
    // They disappear for a while, and their ship gets listed as available again at home port.
    // If the player re-enters it before that time passes, on the other hand, the timer resets, and we're set again.
    private bool shouldSetDateLeftShip;
    /// <summary>
    /// Null while the player is aboard; OnBoard nulls it, which cancels a pending departure.
    /// </summary>
    private WorldDate dateLeftShip;

    /// <summary>
    /// Every instance, including ones built during a load, subscribes to hour ticks, and the
    /// listener stays until the session closes.
    /// </summary>
    public BoatShip() {
      Messenger<float>.AddListener(Events.PassHours, PassTime);
      ApplicationMaster.Instance.OnCloseSession += OnCloseSession;
    }

    /// <summary>
    /// Detaches both handlers, so a closed session no longer drives this ship's time processing.
    /// </summary>
    private void OnCloseSession() {
      Messenger<float>.RemoveListener(Events.PassHours, PassTime);
      ApplicationMaster.Instance.OnCloseSession -= OnCloseSession;
    }

    #region Item
    protected override void UseInternal(System.Random random = null) {
    }

    protected override string SpecialDescription() {
      StringBuilder details = new StringBuilder(Tag.Highlight("The " + shipName));
      if (captain != null) {
        details.Append($"\nHelmed by {captain.NameEx}");
      }
      
      // Snapshot taken here, so the brief text holds only the name and captain lines, not the
      // last-used and payment lines added after it.
      itemSpecificBriefText = details.ToString();
      details.Append($"\nLast used on {dateLeftShip}");
      details.Append($"\nNext crew payment due on {nextCrewPayment}");
      return details.ToString();
    }

    /// <summary>
    /// The first crew payment falls due one payment interval after purchase, and the player is
    /// recorded as captain.
    /// </summary>
    public override void OnPurchase() {
      shipBought = Game.Instance.Now;
      nextCrewPayment = shipBought.AddHours(crewPaymentInterval);
      captain = Game.Instance.player;
    }

    /// <summary>
    /// Clearing shipBought stops all time processing for this ship.
    /// </summary>
    public override void OnSell() {
      shipBought = null;
      nextCrewPayment = null;
    }

    /// <summary>
    /// Ignored for owned ships; for a hired one the leaving date is stamped on the next tick rather
    /// than here.
    /// </summary>
    public override void OnLeave() {
      if (rentalData == null) {
        return;
      }
      shouldSetDateLeftShip = true;
    }

    /// <summary>
    /// Boarding again before departure clears the leaving date, so the countdown restarts the next
    /// time the player leaves.
    /// </summary>
    public override void OnBoard() {
      if (rentalData == null) {
        return;
      }
      dateLeftShip = null;
    }

    /// <summary>
    /// Setting rentalData switches PassTime to rental handling, and shipBought becomes the start
    /// date used for reminder timing.
    /// </summary>
    public void HireShip(ShipRentalData data) {
      shipBought = Game.Instance.Now;
      rentalData = data;
    }

    /// <summary>
    /// The hours argument is passed on, but both handlers work from Game.Instance.Now rather than
    /// from it.
    /// </summary>
    private void PassTime(float hours) {
      if (shipBought == null) {
        return;
      }

      if (rentalData == null) { // Owned rather than rented.
        ProcessOwnedShipTime(hours);
        return;
      }
      
      ProcessRentalShipTime(hours);
    }

    /// <summary>
    /// Sums one upkeep for each payment date already passed, moving the due date on by one interval
    /// per payment.
    /// </summary>
    private void ProcessOwnedShipTime(float hours) {
      int totalUpkeep = 0;
      // Runs at most 1200 times and stops at the first due date not yet passed.
      for (int i = 0; i < 100 * 12; i++) {
        if (Game.Instance.Now > nextCrewPayment) {
          totalUpkeep += upkeep;
          nextCrewPayment.AddHours(crewPaymentInterval);
        } else {
          break;
        }
      }

      // Nothing fell due, so gold is untouched and nothing is logged.
      if (totalUpkeep == 0) {
        return;
      }

      int playerGold = Game.Instance.player.inventory.Gold;
      // The crew is paid only when the player can cover the whole sum; there is no partial
      // payment.
      if (playerGold >= totalUpkeep) {
        Game.Instance.player.inventory.RemoveGold(totalUpkeep);
        LoggerEx.Log(Tag.Gold(totalUpkeep) + " was paid for your ship crews");
        return;
      }
      
      // When gold falls short, the crew takes all of it, the ship leaves its location and
      // ownership is cleared: with 30 due and 12 held, the player ends with 0 gold and no ship.
      Game.Instance.player.inventory.RemoveGold(playerGold);
      if (currentLocation != null) {
        UpdateLocation(null);
      }
      shipBought = null;
      nextCrewPayment = null;
      
      LoggerEx.Log("You don't have enough to pay your ship crews, so they took the " + Tag.Gold(playerGold) + " that you had, and stole your ship!");
    }

    // Handles lateness results.
    private void ProcessRentalShipTime(float hours) {
      // The first tick after OnLeave only stamps the leaving date and returns, so no lateness or
      // departure check runs on that tick.
      if (shouldSetDateLeftShip) {
        dateLeftShip = Game.Instance.Now;
        shouldSetDateLeftShip = false;
        return;
      }
      
      if (dateLeftShip == null) { // Hasn't left the ship yet, so keep processing.
        // Reminders are timed against the hire start held in shipBought.
        rentalData.ProcessNotifications(shipBought);
        if (Game.Instance.Now > rentalData.rentalEndDate) { // Late!
          ProcessLateRental();
        }
        return;
      }

      // gaveGlowstone is read before it is set, so the encounter learns whether the player already
      // held this captain's Glowstone before this departure.
      if ((Game.Instance.Now - dateLeftShip).InPartialHours >= hoursAfterLeavingTillShipDeparts) {
        ReturnShip();
        dateLeftShip = null;
        // Assumes the captain's job is JobShipCaptain.
        JobShipCaptain job = captain.Get<Job>(Facts.job) as JobShipCaptain;
        bool gaveGlowstone = job.gaveGlowstone;
        // Only the first departure with this captain hands over a Glowstone bound to the captain
        // and home port.
        if (gaveGlowstone == false) {
          Glowstone glowstone = new Glowstone();
          glowstone.captain = captain;
          glowstone.homePort = job.homePort;
          glowstone.name = captain.FullName + "'s Glowstone";
          Game.Instance.player.inventory.Add(glowstone);
          job.gaveGlowstone = true;
        }
        Game.Instance.RunEncounter(new EncounterDisembarkShip(captain, gaveGlowstone));
      }
    }
    #endregion
    
    #region Ship handling
    /// <summary>
    /// Bills only days not yet charged: 3 days late with 1 already billed and an overcharge of 20
    /// bills 2 days for 40 gold and raises lateDaysCharged to 3.
    /// </summary>
    private void ProcessLateRental() {
      int datesLate = (Game.Instance.Now - rentalData.rentalEndDate).InDays;
      // This runs on every tick while late, so this return keeps a day from being billed twice.
      if (datesLate <= rentalData.lateDaysCharged) { return; }

      int daysToCharge = datesLate - rentalData.lateDaysCharged;
      int chargeAmount = daysToCharge * rentalData.rentalOverCharge;
      // If the player can't pay, the ship goes home and the player goes to a healer; the days stay
      // unbilled.
      if (Game.Instance.player.inventory.Gold < chargeAmount) {
        EjectPlayer();
        Game.Instance.Notice("You could not pay the late fee, so you get tossed overboard.");
        return;
      }
      
      Game.Instance.SpendPockets(chargeAmount, new SpendDetails{reason = SpendReason.BillPayment});
      rentalData.lateDaysCharged += daysToCharge;
      string message = $"You have been charged {Tag.Gold(chargeAmount)} for going {daysToCharge} more {"day".Pluralize(daysToCharge)} over your rental period.";
      Game.Instance.AddNotification(message, NotificationCategory.Boats, Game.Instance.Now);

      // Days past the restless threshold; zero or less means the crew stays calm.
      int crewRestlessness = (Game.Instance.Now - rentalData.restlessCrewThreshold).InDays;
      if (crewRestlessness <= 0) { return; }
      
      // Overwritten rather than added to: 3 days past the threshold with an increase of 10 gives a
      // 30 percent roll each time this runs.
      rentalData.crewRestlessPercent = crewRestlessness * crewRestlessPercentIncrease;
      if (rentalData.crewRestlessPercent.Roll()) {
        EjectPlayer();
        Game.Instance.Notice("The crew is restless for being at sea too long, and throws you overboard.");
      }
    }

    /// <summary>
    /// The ship is returned first, so the captain stops following before the player travels.
    /// </summary>
    private void EjectPlayer() {
      ReturnShip();
      SendPlayerToHealer();
    }

    /// <summary>
    /// Sends the captain to the home port, removes the ship from the map and clears hire and
    /// ownership. A missing captain or location is logged and skipped, not thrown.
    /// </summary>
    private void ReturnShip() {
      if (captain != null) {
        captain.StopFollowing(Game.Instance.player);
        JobShipCaptain job = captain.Job as JobShipCaptain;
        if (job != null) {
          captain.Visit(job.homePort, false);
        } else {
          DLogger.Error($"Ship captain is not a ship captain, but {captain.Job}.", ErrorSeverity.CantHappen, ProcessTag.NotPossible);
        }
      } else {
        DLogger.Error($"captain was null when returning ship. Ignoring captain logic.", ErrorSeverity.CantHappen, ProcessTag.NotPossible);
      }
      if (currentLocation != null) {
        UpdateLocation(null);
      } else {
        DLogger.Error("Ship couldn't be returned, because it didn't have a current location tracked.", ProcessTag.NotPossible);
      }
      // Clearing both makes later PassTime calls return at once.
      rentalData = null;
      shipBought = null;
    }

    /// <summary>
    /// Chooses the healer town nearest the player's current location by DistanceTo.
    /// </summary>
    private void SendPlayerToHealer() {
      Town healerTown = Game.Instance.world.towns.Where(x => x.buildingTypes.Contains(BuildingType.Healer))
        .OrderBy(x => Game.Instance.player.currentLocation.DistanceTo(x)).FirstOrDefault();
      if (healerTown == null) {
        DLogger.Error("Couldn't find a town with a healer to send the player to.", ProcessTag.NotPossible);
        return;
      }

      Building healer;
      // A town listed as having a healer but holding no such building gets one created and built
      // before the player is sent.
      if (healerTown.Have(Facts.buildings) && healerTown.Buildings.Any(x => x.buildingType == BuildingType.Healer)) {
        healer = healerTown.GetBuildingByType<Healer>();
      } else {
        healer = Building.GetBuildingInstance(BuildingType.Healer, false);
        healerTown.ForceBuildBuilding(healer, healerTown);
      }
      if (healer == null) {
        DLogger.Error("Couldn't find a nearby healer to send the player to.", ProcessTag.NotPossible);
        return;
      }

      // While travelling, the trip to the healer is queued for when travel ends. Game clears the
      // handler once that travel finishes.
      if (Game.Instance.traveling) {
        Game.OnTravelFinished += () => Game.Instance.TravelTo(healer, false);
      } else {
        Game.Instance.TravelTo(healer, false);
      }
    }

    /// <summary>
    /// Picks one name at random from a fixed list.
    /// </summary>
    private string GetShipName() {
      return new List<string> { "Florentina", "Garland", "Advantage", "The Hasty", "Germaine", "Brolga", "Blyth", "Clover", "Abundance", "Gladiolus", "Laurel", "Betano", "Torrens", "Etrusco", "Belette" }.ChooseOne();
    }
    #endregion
    #region Serialization
    /// <summary>
    /// An object already saved in this pass returns its earlier row id, so a ship reached through
    /// several references is written once.
    /// </summary>
    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
        return GameSaveSystem.visitedObjects[this];
      }

      DataRow data = new DataRow();
      GameSaveSystem.SaveRow(data, this);
      data.SetBaseItemRow(this);
      
      data.shipName = shipName;
      // Each reference is saved as its own row and stored by id, with 0 for null.
      data.shipBoughtId = shipBought?.CreateDataRow() ?? 0;
      data.captainId = captain?.CreateDataRow() ?? 0;
      data.nextCrewPaymentId = nextCrewPayment?.CreateDataRow() ?? 0;
      data.rentalDataId = rentalData?.CreateDataRow() ?? 0;
      data.dateLeftShipId = dateLeftShip?.CreateDataRow() ?? 0;
      return data.id;
    }

    /// <summary>
    /// Restores only the references; the name and base values come from Extract.
    /// </summary>
    public override void FillReference(BaseDataRow row) {
      base.FillReference(row);
      
      DataRow data = row as DataRow;
      shipBought = GameSaveSystem.GetById(data.shipBoughtId) as WorldDate;
      captain = GameSaveSystem.GetById(data.captainId) as Character;
      nextCrewPayment = GameSaveSystem.GetById(data.nextCrewPaymentId) as WorldDate;
      rentalData = GameSaveSystem.GetById(data.rentalDataId) as ShipRentalData;
      dateLeftShip = GameSaveSystem.GetById(data.dateLeftShipId) as WorldDate;
    }

    public class DataRow : BoatDataRow {
      public string shipName;
      public ulong shipBoughtId;
      public ulong captainId;
      public ulong nextCrewPaymentId;
      public ulong rentalDataId;
      public ulong dateLeftShipId;

      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      /// <summary>
      /// Dates, captain and hire data are attached later in FillReference.
      /// </summary>
      public override ISaveable Extract() {
        // The constructor subscribes to time events, so a loaded ship takes part in ticks from
        // here on.
        BoatShip instance = new BoatShip();
        SetBaseItem(instance);
        
        instance.shipName = shipName;
        return instance;
      }
    }
    #endregion
  }

  /// <summary>
  /// Terms and progress of one ship hire: late fee per day, end date, late days already billed,
  /// when the crew turns restless, and which reminders were sent.
  /// </summary>
  [System.Serializable]
  public class ShipRentalData : ISaveable {
    public int rentalOverCharge;
    public WorldDate rentalEndDate;
    public int lateDaysCharged;

    public WorldDate restlessCrewThreshold;
    public int crewRestlessPercent;

    public bool halfwayNotificationGiven;
    public bool lastDayNotificationGiven;

    /// <summary>
    /// Sends at most one reminder per call. With a 96-hour hire and 24-hour days, the halfway
    /// notice comes from hour 48 and the last-day notice from hour 72.
    /// </summary>
    public void ProcessNotifications(WorldDate shipBought) {
      float hoursTotal = (rentalEndDate - shipBought).InPartialHours;
      float hoursSinceBought = (Game.Instance.Now - shipBought).InPartialHours;
      if (lastDayNotificationGiven == false && hoursTotal - hoursSinceBought <= WorldDate.hoursPerDay) {
        Game.Instance.AddNotification("You have less than a day left on your ship rental.",
          NotificationCategory.Boats, rentalEndDate);
        lastDayNotificationGiven = true;
        // Also marks halfway as given, so a hire that starts within a day of its end never sends
        // the halfway notice.
        halfwayNotificationGiven = true;
        return;
      }
      
      if (halfwayNotificationGiven == false && hoursTotal - hoursSinceBought <= hoursTotal / 2) {
        Game.Instance.AddNotification("Your ship rental is now half over.", NotificationCategory.Boats, rentalEndDate);
        halfwayNotificationGiven = true;
      }
    }
    
    #region Serialization
    /// <summary>
    /// Uses the same once-per-pass guard as the ship; the two dates are saved as separate rows and
    /// stored by id.
    /// </summary>
    public virtual ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
        return GameSaveSystem.visitedObjects[this];
      }
      
      DataRow data = new DataRow();
      GameSaveSystem.SaveRow(data, this);
      data.rentalOverCharge = rentalOverCharge;
      data.lateDaysCharged = lateDaysCharged;
      data.crewRestlessPercent = crewRestlessPercent;
      data.halfwayNotificationGiven = halfwayNotificationGiven;
      data.lastDayNotificationGiven = lastDayNotificationGiven;
      data.rentalEndDateId = rentalEndDate?.CreateDataRow() ?? 0;
      data.restlessCrewThresholdId = restlessCrewThreshold?.CreateDataRow() ?? 0;
      return data.id;
    }

    /// <summary>
    /// Extract has already copied the plain values, so only the two dates are reattached here.
    /// </summary>
    public virtual void FillReference(BaseDataRow row) {
      DataRow data = row as DataRow;
      rentalEndDate = GameSaveSystem.GetById(data.rentalEndDateId) as WorldDate;
      restlessCrewThreshold = GameSaveSystem.GetById(data.restlessCrewThresholdId) as WorldDate;
    }

    public class DataRow : BaseDataRow {
      public int rentalOverCharge;
      public int lateDaysCharged;
      public int crewRestlessPercent;
      public bool halfwayNotificationGiven;
      public bool lastDayNotificationGiven;
      public ulong rentalEndDateId;
      public ulong restlessCrewThresholdId;

      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DataRow).ToString();
      }

      public override ISaveable Extract() {
        return new ShipRentalData {
          rentalOverCharge = rentalOverCharge,
          lateDaysCharged = lateDaysCharged,
          crewRestlessPercent = crewRestlessPercent,
          halfwayNotificationGiven = halfwayNotificationGiven,
          lastDayNotificationGiven = lastDayNotificationGiven
        };
      }
    }
    #endregion
  }
}
