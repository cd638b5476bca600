/*
 * Checks OptionSmartQuoteBusiness on small hand-made boards. CalcQuoteValue fills one side's time
 * value for one row against the futures price. CalcOptionSmartQuoteAdditional then derives the
 * estimated open quantities, strike colours, ratios, ranks and board statistics, including the
 * total time value, from those rows. A deep in-the-money side copies the other side's time value,
 * so the order of the CalcQuoteValue calls changes the results.
 * CalcOptionSmartQuoteTimeValueChangeRate compares the total time value with the one it kept on
 * its last call.
 */
using CapitalSocket.Business;
using CapitalSocket.Models.QuoteModel;

namespace BackEnd.Tests;

public class OptionSmartQuoteBusinessTests
{
    /// <summary>
    /// Sets only the inputs of one strike row; every derived field stays at its default for the
    /// business to fill.
    /// </summary>
    private static OptionSmartQuotePriceModel Row(int strike, double callAvg, int callOI, int callQty, int callInOut, double putAvg, int putOI, int putQty, int putInOut)
    {
        return new OptionSmartQuotePriceModel
        {
            StrikePrice = strike, CallAvg = callAvg, CallOpenInterest = callOI, CallTotalQty = callQty, CallInOutQty = callInOut,
            PutAvg = putAvg, PutOpenInterest = putOI, PutTotalQty = putQty, PutInOutQty = putInOut,
        };
    }

    [Fact]
    public void CalcOptionSmartQuoteAdditional_RanksAndColoursTheBoard()
    {
        var quote = new OptionSmartQuoteModel();
        // 17030 is also the price passed to each CalcQuoteValue call, and it lies nearest the
        // 17000 strike.
        quote.optionSymbolPrice.FuturePriceAvg = 17030;
        quote.listOptionSmartPrice.AddRange(new[]
        {
            Row(16800, 260, 1000, 500, 200, 20, 3000, 1000, -100),
            Row(16900, 170, 2000, 1000, -300, 30, 2500, 500, 300),
            Row(17000, 60, 3000, 2000, 500, 40, 2000, 1500, -200),
            Row(17100, 50, 4000, 1500, 100, 120, 1000, 800, 400),
            Row(17200, 20, 2500, 1000, -100, 190, 500, 0, 0),
        });
        var business = new OptionSmartQuoteBusiness();
        // Call comes before Put in each row. The 16800 call's premium of 260 is over 250, so it is
        // deep and copies the put time value, which is still 0 at that point; that gives the 0 in
        // the TimeValue sum.
        for (int i = 0; i < quote.listOptionSmartPrice.Count; i++)
        {
            business.CalcQuoteValue(quote.listOptionSmartPrice, 17030, i, "Call");
            business.CalcQuoteValue(quote.listOptionSmartPrice, 17030, i, "Put");
        }

        business.CalcOptionSmartQuoteAdditional(quote);

        var rows = quote.listOptionSmartPrice;
        // Open interest plus 60% of the volume above an average of 50, else 40%; no volume keeps 0.
        Assert.Equal(new[] { 1300, 2600, 4200, 4600, 2900 }, rows.Select(r => r.CallEstimateOpenQty));
        // Put 17100: the average 120 is over 50, so 1000 + 0.6 × 800 = 1480; put 17200 has no
        // volume, so it stays 0 despite its open interest of 500.
        Assert.Equal(new[] { 3400, 2700, 2600, 1480, 0 }, rows.Select(r => r.PutEstimateOpenQty));
        // Nearest strike 17000, band half-width 60 + 40 + 50.
        Assert.Equal(new[] { "bg-secondary text-white", "bg-warning text-white", "bg-danger2 text-white", "bg-warning text-white", "bg-secondary text-white" },
            rows.Select(r => r.StrikePriceCss));
        // Bases 500 + 300 and 400 + 200; halves round to even.
        Assert.Equal(new[] { 25, -38, 62, 12, -12 }, rows.Select(r => r.CallInOutRatio));
        // The two largest positive ratios rank 1 and 2, the two largest negative ones -1 and -2,
        // and the rest 0; 12 is the third positive, so it gets 0.
        Assert.Equal(new[] { 2, -1, 1, 0, -2 }, rows.Select(r => r.CallInOutRatioRank));
        // Put: -100 / 600 = -16.7 gives -17, and 400 / 600 = 66.7 gives 67.
        Assert.Equal(new[] { -17, 50, -33, 67, 0 }, rows.Select(r => r.PutInOutRatio));
        Assert.Equal(new[] { -2, 2, -1, 1, 0 }, rows.Select(r => r.PutInOutRatioRank));
        // Each estimate is taken as a percent of the side's largest: 2600 / 4600 = 56.5 gives 57.
        // The three largest rank 1 to 3, and the rest 0.
        Assert.Equal(new[] { 28, 57, 91, 100, 63 }, rows.Select(r => r.CallEstimateOpenRatio));
        Assert.Equal(new[] { 0, 0, 2, 1, 3 }, rows.Select(r => r.CallEstimateOpenRank));
        // Put: 1480 / 3400 = 43.5 gives 44; 3400, 2700 and 2600 rank 1, 2 and 3.
        Assert.Equal(new[] { 100, 79, 76, 44, 0 }, rows.Select(r => r.PutEstimateOpenRatio));
        Assert.Equal(new[] { 1, 2, 3, 0, 0 }, rows.Select(r => r.PutEstimateOpenRank));

        // Each side sums estimate × average: calls give 1300×260 + 2600×170 + 4200×60 + 4600×50 +
        // 2900×20 = 1320000, and puts give 430600. Temperature is the call share in percent.
        var stat = quote.optionQuoteStat;
        // Sums of the in-out quantities: 200 - 300 + 500 + 100 - 100 for calls and -100 + 300 -
        // 200 + 400 + 0 for puts.
        Assert.Equal(400, stat.CallInOutQtyTotal);
        Assert.Equal(400, stat.PutInOutQtyTotal);
        // 1320000 / (1320000 + 430600)
        Assert.Equal(75, stat.Temperature);
        // Focus entries keep each row's strike, ranks and premium in board order; the put list has
        // no 17200 entry, the row with no put volume.
        Assert.Equal(new[] { "16800:2:0:260", "16900:-1:0:170", "17000:1:2:60", "17100:0:1:50", "17200:-2:3:20" },
            stat.CallQuoteFocus.Select(f => $"{f.StrikePrice}:{f.InOutRatioRank}:{f.EstimateOpenRank}:{f.PriceAvg}"));
        Assert.Equal(new[] { "16800:-2:1:20", "16900:2:2:30", "17000:-1:3:40", "17100:1:0:120" },
            stat.PutQuoteFocus.Select(f => $"{f.StrikePrice}:{f.InOutRatioRank}:{f.EstimateOpenRank}:{f.PriceAvg}"));
        // Focus entries also carry the row's strike colour.
        Assert.Equal("bg-danger2 text-white", stat.CallQuoteFocus[2].StrikePriceCss);
        // (0 + 20) + (40 + 30) + (30 + 40) + (50 + 50) + (20 + 20)
        Assert.Equal(300, stat.TimeValue);
    }

    [Fact]
    public void CalcQuoteValue_OutInAndDeepInTheMoney()
    {
        // Futures at 17300 put each row's call and put on different sides of the money.
        var rows = new List<OptionSmartQuotePriceModel>
        {
            new() { StrikePrice = 17500, CallAvg = 40, PutAvg = 280 },
            new() { StrikePrice = 17100, CallAvg = 260.5, PutAvg = 12 },
            new() { StrikePrice = 17200, CallAvg = 130.3, PutAvg = 35 },
            new() { StrikePrice = 17400, CallAvg = 60, PutAvg = 150.5 },
        };
        var business = new OptionSmartQuoteBusiness();
        // Each row's second side is computed after its first, so in rows 0 and 1 the deep side
        // (premiums 280 and 260.5, both over 250) finds the other side's time value already set.
        foreach (var (row, first) in new[] { (0, "Call"), (1, "Put"), (2, "Call"), (3, "Put") })
        {
            business.CalcQuoteValue(rows, 17300, row, first);
            business.CalcQuoteValue(rows, 17300, row, first == "Call" ? "Put" : "Call");
        }

        // Out of the money: the whole premium; deep (over 250): the other side's time value.
        Assert.Equal((40d, 40d), (rows[0].CallTimeValue, rows[0].PutTimeValue));
        Assert.Equal((12d, 12d), (rows[1].CallTimeValue, rows[1].PutTimeValue));
        // In the money: the premium less the intrinsic value, rounded to one decimal.
        Assert.Equal((30.3d, 35d), (rows[2].CallTimeValue, rows[2].PutTimeValue));
        Assert.Equal((60d, 50.5d), (rows[3].CallTimeValue, rows[3].PutTimeValue));
    }

    [Fact]
    public void CalcQuoteValue_NegativeInTheMoneyValueTakesTheOtherSide()
    {
        // A premium of 90 against an intrinsic value of 100 gives -10, so the call takes the
        // preset put time value of 7.
        var rows = new List<OptionSmartQuotePriceModel> { new() { StrikePrice = 17200, CallAvg = 90, PutAvg = 15, PutTimeValue = 7 } };

        new OptionSmartQuoteBusiness().CalcQuoteValue(rows, 17300, 0, "Call");

        Assert.Equal(7, rows[0].CallTimeValue);
    }

    [Fact]
    public void CalcOptionSmartQuoteTimeValueChangeRate_KeepsThenRates()
    {
        var quote = new OptionSmartQuoteModel();
        var business = new OptionSmartQuoteBusiness();
        quote.optionQuoteStat.TimeValue = 1000;

        // The first call keeps 1000 and reports 0; the next gives (1100 - 1000) / 1000 = 10
        // percent and keeps 1100.
        business.CalcOptionSmartQuoteTimeValueChangeRate(quote);
        Assert.Equal((1000, 0d), (quote.optionQuoteStat.TimeValuePrevious, quote.optionQuoteStat.TimeValuePreviousRate));

        quote.optionQuoteStat.TimeValue = 1100;
        business.CalcOptionSmartQuoteTimeValueChangeRate(quote);
        Assert.Equal((1100, 10d), (quote.optionQuoteStat.TimeValuePrevious, quote.optionQuoteStat.TimeValuePreviousRate));
    }
}
