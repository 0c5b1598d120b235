/*
 * Describes one discrepancy event: the related supply position, user, patient, event, supply and
 * node, plus the user and system counts. Its methods send this instance to a new MedServerData for
 * note updates, resolve and unresolve actions, and previous-access lookups.
 */
using System;
using BRILEVIO.Data.Collections;
using BRILEVIO.Data.DataLayer;

namespace BRILEVIO.Data.Model
{
  public class Discrepancy
  {
    public SupplyPosition SupplyPo { get; set; }
    public User User { get; set; }
    public Patient Patient { get; set; }
    public Event DiscEvent { get; set; }
    public Supply Supply { get; set; }
    public DT Node { get; set; }

    public int EventKey { get; set; }
    public DateTime EventDate { get; set; }
    public decimal Quantity { get; set; }
    public decimal ResolutionQuantity { get; set; }
    public EventStatus Status { get; set; }
    public EventStatus ResolutionStatus { get; set; }
    public decimal UserCountRemaining { get; set; }
    public decimal SystemCountRemaining { get; set; }
    public int UserDispenseCount { get; set; }
    public int SystemDispenseCount { get; set; }
    public int UserKey { get; set; }
    public string LocationNumber { get; set; }
    public string ResolutionText { get; set; }
    public string BedNumber { get; set; }
    public bool IsResolved { get; set; }

    /// <summary>
    /// Returns the server's success flag; this object is passed as is, so its keys must already be
    /// set.
    /// </summary>
    public bool AddNote(string newNote, User user)
    {
      var server = new MedServerData();
      return server.UpdateDiscrepancyNotes(newNote, user, this);
    }

    /// <summary>
    /// Resolve and unresolve share one server call; the last argument is false here and true in
    /// UnResolveDiscrepancy.
    /// </summary>
    public bool ResolveDiscrepancy(User user)
    {
      var server = new MedServerData();
      return server.ResolveDiscrepancy(user, this, false);
    }

    public bool UnResolveDiscrepancy(User user)
    {
      var server = new MedServerData();
      return server.ResolveDiscrepancy(user, this, true);
    }

    /// <summary>
    /// Looks up accesses to this discrepancy's SupplyPo between startTime and EventDate, so
    /// startTime should be earlier than EventDate.
    /// </summary>
    public PreviousAccessList GetPreviousAccesses(DateTime startTime)
    {
      var server = new MedServerData();
      return server.GetPreviousAccess(SupplyPo, startTime, EventDate);
    }
  }
}
