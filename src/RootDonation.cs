/*
 * Serializable donation result holding a success flag, market and transaction ids, and a list of
 * items, each with ids and an amount.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Donation
{
    public int itemId { get; set; }
    public int id { get; set; }
    public uint cantidad { get; set; }
}

[Serializable]
public class RootDonation
{
    public bool success { get; set; }
    public List<Donation> items { get; set; }
    public string marketId { get; set; }
    public string transactionId { get; set; }
}
