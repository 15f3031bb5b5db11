using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The coin shop: prices, unpaid purchases, the ad-free product and free coins for a video.</summary>
public class ShopTests : GameTest
{
    [Fact]
    public void PurchasesAreDeclinedAndLeaveCoinsAndAdsAsTheyWere()
    {
        SolvedFirstLevel();
        host.Start(null);
        host.Tap("shop");
        string shop = string.Join("\n", Screen());
        Assert.Contains("amount: 100\nicon <coins1>\n[buyCoins]\nprice: $ 0.99", shop);
        Assert.Contains("amount: 20000\nicon <coins4>\n[buyCoins]\nprice: $ 19.99", shop);
        Assert.Contains("amount: No Ads\n[buyCoins]\nprice: $ 0.99", shop);

        // Index 3 is the 20000-coin product, inapp.coins4.
        host.Tap("buyCoins", 3);
        Assert.Contains("payment declined for inapp.coins4", log.ToString());
        // A declined payment leaves the coins at 50.
        Assert.True(Shows("coinsCount: 50"));
        Assert.False(Shows("[freeCoins]"));

        host.Tap("removeAds");
        Assert.Contains("payment declined for inapp.adfree", log.ToString());
        // A declined ad-free purchase leaves ads on.
        Assert.True(PlayerStats.IsAdEnabled());
    }

    [Fact]
    public void AVideoGivesFreeCoins()
    {
        SolvedFirstLevel();
        host.Start(null);
        host.Tap("coins");
        host.Tap("freeCoins");
        // The video adds 15 coins: 50 becomes 65.
        Assert.True(Shows("coinsCount: 65"));
        Assert.Equal(65, PlayerStats.GetCoins());
    }
}
