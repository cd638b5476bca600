/*
 * Derives ranking and summary figures for an option chain held in an OptionSmartQuoteModel, and
 * writes the results back onto each strike's price entry and onto optionQuoteStat.
 * CalcOptionSmartQuoteAdditional runs the steps in a fixed order: estimated open interest, strike
 * colouring around the futures price, flow ratios with their top-two ranks, estimated-open ratios
 * with their top-three ranks, flow totals, the temperature via CalcOptionSmartQuoteTemperature,
 * the focus lists, and the summed time value. CalcQuoteValue fills the per-strike time values that
 * this sum reads. CalcOptionSmartQuoteTimeValueChangeRate compares TimeValue with the stored
 * previous value, so it belongs after the main calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CapitalSocket.Models.QuoteModel;

namespace CapitalSocket.Business
{
    public class OptionSmartQuoteBusiness
    {
        // 選擇權排行榜 - 計算增強版
        #region CalcOptionSmartQuoteAdditional 選擇權排行榜 - 計算增強版
        public void CalcOptionSmartQuoteAdditional(OptionSmartQuoteModel optionQuote)
        {
            // These lists collect the signed flow ratios of every strike with non-zero flow, one
            // list per side. After sorting, they yield the two largest outflows and the two
            // largest inflows.
            List<int> callInOutRatioList = new List<int>();
            List<int> putInOutRatioList = new List<int>();

            // Reset before each ranking block; it counts only the ranks actually assigned.
            int nextRank = 1;

            foreach (var option in optionQuote.listOptionSmartPrice)
            {
                int estimateQty = 0;

                // Estimated open interest adds a share of today's volume to the existing open
                // interest: 60% when the average price is above 50, otherwise 40%. For example, OI
                // 1000, TotalQty 500 and CallAvg 80 give 300 and then 1300. If any of the three
                // inputs is not positive, the estimate keeps whatever value it already held.
                if (option.CallOpenInterest > 0 && option.CallTotalQty > 0 && option.CallAvg > 0)
                {
                    if (option.CallAvg > 50)
                    {
                        // Convert.ToInt32 rounds to the nearest integer, with halves going to
                        // even, rather than truncating; 0.6 × 7 = 4.2 gives 4.
                        estimateQty = Convert.ToInt32(Convert.ToDouble(option.CallTotalQty) * 0.6);
                    }
                    else
                    {
                        estimateQty = Convert.ToInt32(Convert.ToDouble(option.CallTotalQty) * 0.4);

                    }
                    option.CallEstimateOpenQty = option.CallOpenInterest + estimateQty;
                }

                estimateQty = 0;

                if (option.PutOpenInterest > 0 && option.PutTotalQty > 0 && option.PutAvg > 0)
                {
                    if (option.PutAvg > 50)
                    {
                        estimateQty = Convert.ToInt32(Convert.ToDouble(option.PutTotalQty) * 0.6);

                    }
                    else
                    {
                        estimateQty = Convert.ToInt32(Convert.ToDouble(option.PutTotalQty) * 0.4);
                    }
                    option.PutEstimateOpenQty = option.PutOpenInterest + estimateQty;
                }
            }


            // 找出現在期貨價格在哪個履約價區間，並依需求指定顏色
            if (optionQuote.optionSymbolPrice.FuturePriceAvg > 0)
            {
                // This block runs only when FuturePriceAvg is positive; otherwise every
                // StrikePriceCss keeps its previous value. The scan finds the strike nearest the
                // futures average. Because the test is strict, the first strike wins a tie, and
                // 999999 serves as the starting distance.
                int strikePriceOTM = 0;
                int priceDiffOTM = 999999;

                double estimateDynPrice = 0;

                foreach (var option in optionQuote.listOptionSmartPrice)
                {
                    if (Math.Abs(optionQuote.optionSymbolPrice.FuturePriceAvg - option.StrikePrice) < priceDiffOTM)
                    {
                        strikePriceOTM = option.StrikePrice;
                        // The stored distance is rounded to an int, while the next comparison uses
                        // the unrounded double difference.
                        priceDiffOTM = Convert.ToInt32(Math.Abs(optionQuote.optionSymbolPrice.FuturePriceAvg - option.StrikePrice));

                        // The combined call and put average at the nearest strike sets the
                        // half-width of the highlighted band.
                        estimateDynPrice = option.CallAvg + option.PutAvg;
                    }
                }

                foreach (var option in optionQuote.listOptionSmartPrice)
                {
                    // For example, with nearest strike 17000, CallAvg 120 and PutAvg 90, the width
                    // is 210. Strikes strictly between 16740 and 17260 get the warning style, and
                    // all others get the secondary style.
                    if (option.StrikePrice > strikePriceOTM - estimateDynPrice - 50 && option.StrikePrice < strikePriceOTM + estimateDynPrice + 50)
                    {
                        option.StrikePriceCss = "bg-warning text-white";
                    }
                    else
                    {
                        option.StrikePriceCss = "bg-secondary text-white";
                    }

                    // This test comes after the band test, so the nearest strike's style always
                    // overrides the band colour.
                    if (option.StrikePrice == strikePriceOTM)
                    {
                        option.StrikePriceCss = "bg-danger2 text-white";
                    }

                }
            }


            // 資金庫積比
            // 找出內外資總數 (拿來算比例的基數)
            double callInflowOutflowTotalPositive = 0;
            double putInflowOutflowTotalPositive = 0;

            if (optionQuote.listOptionSmartPrice.Any(m => m.CallInOutQty > 0))
            {
                int callInflowOutflowMax = optionQuote.listOptionSmartPrice.Max(m => m.CallInOutQty);
                int callInflowOutflowMin = optionQuote.listOptionSmartPrice.Min(m => m.CallInOutQty);

                // The base is |max| + |min| over all entries, zero-flow entries included. It is
                // computed only when at least one flow is positive. For example, call flows 300,
                // -100 and 50 give max 300, min -100 and base 400. If every flow is positive, the
                // positive minimum is still added.
                callInflowOutflowTotalPositive = Math.Abs(callInflowOutflowMax) + Math.Abs(callInflowOutflowMin);
            }

            if (optionQuote.listOptionSmartPrice.Any(m => m.PutInOutQty > 0))
            {
                int putInflowOutflowMax = optionQuote.listOptionSmartPrice.Max(m => m.PutInOutQty);
                int putInflowOutflowMin = optionQuote.listOptionSmartPrice.Min(m => m.PutInOutQty);

                putInflowOutflowTotalPositive = Math.Abs(putInflowOutflowMax) + Math.Abs(putInflowOutflowMin);
            }


            // 計算資金庫積比
            // Ratios are computed only when both sides have a positive base; otherwise no ratio or
            // rank is touched on either side.
            if (callInflowOutflowTotalPositive > 0 && putInflowOutflowTotalPositive > 0)
            {
                foreach (var option in optionQuote.listOptionSmartPrice)
                {
                    if (option.CallInOutQty != 0)
                    {
                        // Using the base of 400: 300 gives 75, -100 gives 25 and then -25 after
                        // the sign is restored, and 50 gives 12.5, which Convert.ToInt32 rounds to
                        // 12.
                        option.CallInOutRatio = Convert.ToInt32(Math.Abs(option.CallInOutQty) / callInflowOutflowTotalPositive * 100);
                        if (option.CallInOutQty < 0)
                        {
                            option.CallInOutRatio = option.CallInOutRatio * -1;
                        }

                        // Only entries that get a fresh ratio have their rank cleared. Entries
                        // with zero flow keep any ratio and rank already stored on the same
                        // objects.
                        option.CallInOutRatioRank = 0;

                        callInOutRatioList.Add(option.CallInOutRatio);
                    }

                    if (option.PutInOutQty != 0)
                    {
                        option.PutInOutRatio = Convert.ToInt32(Math.Abs(option.PutInOutQty) / putInflowOutflowTotalPositive * 100);
                        if (option.PutInOutQty < 0)
                        {
                            option.PutInOutRatio = option.PutInOutRatio * -1;
                        }

                        option.PutInOutRatioRank = 0;

                        putInOutRatioList.Add(option.PutInOutRatio);
                    }
                }
            }


            // 決定資金外資召人氣王
            nextRank = 1;
            // Ranking needs more than two ratios. After the ascending sort, the first two slots
            // hold the most negative values (outflows, ranks -1 and -2) and the last two hold the
            // largest (inflows, ranks 1 and 2).
            if (callInOutRatioList.Count > 2)
            {
                callInOutRatioList.Sort();

                for (int i = 0; i < 2; i++)
                {
                    foreach (var option in optionQuote.listOptionSmartPrice)
                    {
                        // A slot is ranked only if its value has the required sign. The first
                        // still-unranked entry with that value takes it, so equal ratios go to
                        // different strikes in list order.
                        if (option.CallInOutRatio == callInOutRatioList[i] && option.CallInOutRatio < 0 && option.CallInOutRatioRank == 0)
                        {
                            option.CallInOutRatioRank = (i + 1) * -1;
                            break;
                        }
                    }
                }

                // Inflow ranks come from nextRank, which advances only on a match. If only one
                // slot is positive, only rank 1 is given.
                for (int i = callInOutRatioList.Count - 1; i > callInOutRatioList.Count - 3; i--)
                {
                    foreach (var option in optionQuote.listOptionSmartPrice)
                    {
                        if (option.CallInOutRatio == callInOutRatioList[i] && option.CallInOutRatio > 0 && option.CallInOutRatioRank == 0)
                        {
                            option.CallInOutRatioRank = nextRank;
                            nextRank++;
                            break;
                        }
                    }
                }
            }

            nextRank = 1;
            // Puts are ranked the same way, with nextRank reset so their ranks start at 1 again.
            if (putInOutRatioList.Count > 2)
            {
                putInOutRatioList.Sort();

                for (int i = 0; i < 2; i++)
                {
                    foreach (var option in optionQuote.listOptionSmartPrice)
                    {
                        if (option.PutInOutRatio == putInOutRatioList[i] && option.PutInOutRatio < 0 && option.PutInOutRatioRank == 0)
                        {
                            option.PutInOutRatioRank = (i + 1) * -1;
                            break;
                        }
                    }
                }

                for (int i = putInOutRatioList.Count - 1; i > putInOutRatioList.Count - 3; i--)
                {
                    foreach (var option in optionQuote.listOptionSmartPrice)
                    {
                        if (option.PutInOutRatio == putInOutRatioList[i] && option.PutInOutRatio > 0 && option.PutInOutRatioRank == 0)
                        {
                            option.PutInOutRatioRank = nextRank;
                            nextRank++;
                            break;
                        }
                    }
                }
            }


            // 預估庫積紅人榜 Start
            double estimateOpenCallMax = 0;
            double estimateOpenPutMax = 0;

            // Maxima are computed only when some estimate is positive. Otherwise they stay 0 and
            // the ratio block below is skipped.
            if (optionQuote.listOptionSmartPrice.Any(w => w.CallEstimateOpenQty > 0))
                estimateOpenCallMax = optionQuote.listOptionSmartPrice.Max(m => m.CallEstimateOpenQty);

            if (optionQuote.listOptionSmartPrice.Any(w => w.PutEstimateOpenQty > 0))
                estimateOpenPutMax = optionQuote.listOptionSmartPrice.Max(m => m.PutEstimateOpenQty);

            List<int> callEstimateOpenRatioList = new List<int>();
            List<int> putEstimateOpenRatioList = new List<int>();

            if (estimateOpenCallMax > 0 && estimateOpenPutMax > 0)
            {
                foreach (var option in optionQuote.listOptionSmartPrice)
                {
                    // Each estimate is scaled against its side's largest value, so the largest
                    // gets 100; 1300 against a maximum of 2600 gives 50. Every entry adds a ratio,
                    // so each list's count equals the chain length.
                    option.CallEstimateOpenRatio = Convert.ToInt32(Convert.ToDouble(option.CallEstimateOpenQty) / estimateOpenCallMax * 100);
                    option.PutEstimateOpenRatio = Convert.ToInt32(Convert.ToDouble(option.PutEstimateOpenQty) / estimateOpenPutMax * 100);

                    option.CallEstimateOpenRank = 0;
                    option.PutEstimateOpenRank = 0;

                    callEstimateOpenRatioList.Add(option.CallEstimateOpenRatio);
                    putEstimateOpenRatioList.Add(option.PutEstimateOpenRatio);
                }
            }

            nextRank = 1;
            // Ranking needs more than four entries. The three highest sorted ratios take ranks 1
            // to 3 with no sign test, and equal ratios go to distinct strikes in list order.
            if (callEstimateOpenRatioList.Count > 4)
            {
                callEstimateOpenRatioList.Sort();

                for (int i = callEstimateOpenRatioList.Count - 1; i > callEstimateOpenRatioList.Count - 4; i--)
                {
                    foreach (var option in optionQuote.listOptionSmartPrice)
                    {
                        if (option.CallEstimateOpenRatio == callEstimateOpenRatioList[i] && option.CallEstimateOpenRank == 0)
                        {
                            option.CallEstimateOpenRank = nextRank;
                            nextRank++;
                            break;
                        }
                    }
                }
            }


            nextRank = 1;
            // Puts get the same top-three ranking.
            if (putEstimateOpenRatioList.Count > 4)
            {
                putEstimateOpenRatioList.Sort();

                for (int i = putEstimateOpenRatioList.Count - 1; i > putEstimateOpenRatioList.Count - 4; i--)
                {
                    foreach (var option in optionQuote.listOptionSmartPrice)
                    {
                        if (option.PutEstimateOpenRatio == putEstimateOpenRatioList[i] && option.PutEstimateOpenRank == 0)
                        {
                            option.PutEstimateOpenRank = nextRank;
                            nextRank++;
                            break;
                        }
                    }
                }
            }
            // 預估庫積紅人榜 End

            // Option Quote Stat - Start
            optionQuote.optionQuoteStat.CallInOutQtyTotal = optionQuote.listOptionSmartPrice.Sum(m => m.CallInOutQty);
            // These are signed sums, so outflows offset inflows across all strikes.
            optionQuote.optionQuoteStat.PutInOutQtyTotal = optionQuote.listOptionSmartPrice.Sum(m => m.PutInOutQty);

            // Option Quote Stat - End


            // 選擇權溫度計
            double temperature = 0;
            // The temperature starts at 0 and stays 0 when no strike contributes a value.
            this.CalcOptionSmartQuoteTemperature(optionQuote.listOptionSmartPrice, ref temperature);
            optionQuote.optionQuoteStat.Temperature = temperature;

            // 庫積變量
            int inOutRatioRank = 0;
            int estimateOpenRank = 0;

            // Both focus lists are rebuilt from scratch on every run.
            optionQuote.optionQuoteStat.CallQuoteFocus.Clear();
            optionQuote.optionQuoteStat.PutQuoteFocus.Clear();

            foreach (var item in optionQuote.listOptionSmartPrice)
            {
                inOutRatioRank = item.CallInOutRatioRank;
                estimateOpenRank = item.CallEstimateOpenRank;

                // A strike side enters its focus list when either its flow rank or its
                // estimated-open rank is non-zero. Negative outflow ranks count.
                if (inOutRatioRank != 0 || estimateOpenRank != 0)
                {
                    OptionQuoteFocusModel optionFocus = new OptionQuoteFocusModel();

                    optionFocus.StrikePrice = item.StrikePrice;
                    optionFocus.StrikePriceCss = item.StrikePriceCss;
                    optionFocus.InOutRatioRank = inOutRatioRank;
                    optionFocus.EstimateOpenRank = estimateOpenRank;
                    optionFocus.PriceAvg = item.CallAvg;

                    optionQuote.optionQuoteStat.CallQuoteFocus.Add(optionFocus);
                }

                inOutRatioRank = item.PutInOutRatioRank;
                estimateOpenRank = item.PutEstimateOpenRank;

                if (inOutRatioRank != 0 || estimateOpenRank != 0)
                {
                    OptionQuoteFocusModel optionFocus = new OptionQuoteFocusModel();

                    optionFocus.StrikePrice = item.StrikePrice;
                    optionFocus.StrikePriceCss = item.StrikePriceCss;
                    optionFocus.InOutRatioRank = inOutRatioRank;
                    optionFocus.EstimateOpenRank = estimateOpenRank;
                    optionFocus.PriceAvg = item.PutAvg;

                    optionQuote.optionQuoteStat.PutQuoteFocus.Add(optionFocus);
                }
            }

            // 時間價值
            double callTimeValue = optionQuote.listOptionSmartPrice.Sum(s => s.CallTimeValue);
            double putTimeValue = optionQuote.listOptionSmartPrice.Sum(s => s.PutTimeValue);

            // Call and put time values over all strikes are summed and rounded to an int. The
            // change-rate method reads this value.
            optionQuote.optionQuoteStat.TimeValue = Convert.ToInt32(callTimeValue + putTimeValue);
        }
        #endregion CalcOptionSmartQuoteAdditional 選擇權排行榜 - 計算增強版


        // 選擇權排行榜 - 計算溫度計
        #region CalcOptionSmartQuoteTemperature 選擇權排行榜 - 計算溫度計
        public void CalcOptionSmartQuoteTemperature(List<OptionSmartQuotePriceModel> listOptionSmartQuote, ref double temperature)
        {
            double callEstimateValue = 0;
            double putEstimateValue = 0;

            foreach (var item in listOptionSmartQuote)
            {
                // Only average prices above 0 and up to 600 with a positive estimate contribute.
                // Each contribution is price times estimated open quantity.
                if (item.CallAvg > 0 && item.CallAvg <= 600 && item.CallEstimateOpenQty > 0)
                {
                    callEstimateValue += item.CallAvg * item.CallEstimateOpenQty;
                }

                if (item.PutAvg > 0 && item.PutAvg <= 600 && item.PutEstimateOpenQty > 0)
                {
                    putEstimateValue += item.PutAvg * item.PutEstimateOpenQty;
                }
            }

            // The temperature is the call share of the total value, in percent. Math.Round uses
            // its default half-to-even rule; call 200000 and put 100000 give 66.67, then 67. With
            // no contributions, temperature keeps the value the caller passed in.
            if ((callEstimateValue + putEstimateValue) > 0)
                temperature = Math.Round(callEstimateValue / (callEstimateValue + putEstimateValue) * 100, 0);

        }
        #endregion CalcOptionSmartQuoteTemperature 選擇權排行榜 - 計算溫度計


        // 選擇權排行榜 - 計算時間價值變動百分比
        public void CalcOptionSmartQuoteTimeValueChangeRate(OptionSmartQuoteModel optionQuote)
        {
            // Nothing happens while TimeValue is 0. The first non-zero value becomes the baseline
            // only. Later calls store the percent change to one decimal and move the baseline
            // forward; 1000 then 1100 gives 10.0. A second call for the same TimeValue yields 0.0.
            if (optionQuote.optionQuoteStat.TimeValue != 0)
            {
                if (optionQuote.optionQuoteStat.TimeValuePrevious != 0)
                {
                    optionQuote.optionQuoteStat.TimeValuePreviousRate = Math.Round(Convert.ToDouble(optionQuote.optionQuoteStat.TimeValue - optionQuote.optionQuoteStat.TimeValuePrevious) / Convert.ToDouble(optionQuote.optionQuoteStat.TimeValuePrevious) * 100, 1);
                    optionQuote.optionQuoteStat.TimeValuePrevious = optionQuote.optionQuoteStat.TimeValue;
                }
                else
                {
                    optionQuote.optionQuoteStat.TimeValuePrevious = optionQuote.optionQuoteStat.TimeValue;
                }
            }
        }


        // 選擇權排行榜 - 計算單一履約價的時間價值
        public void CalcQuoteValue(List<OptionSmartQuotePriceModel> listQuote, double futurePrice, int row, string CallPut)
        {
            // row must be a valid index, or the List indexer throws ArgumentOutOfRangeException.
            // CallPut must be exactly "Call" or "Put"; any other value changes nothing.
            var quote = listQuote[row];

            if (CallPut == "Call")
            {
                // 深價內的權利金沿用 Put 的時間價值
                if (quote.CallAvg > 250)
                {
                    // This copies the put side's current time value, so the result depends on
                    // whether this row's put side was computed first.
                    quote.CallTimeValue = quote.PutTimeValue;
                    return;
                }

                // 價外：權利金全部是時間價值
                if (quote.StrikePrice > futurePrice)
                {
                    // A strike above the futures price counts as out of the money for a call. An
                    // equal strike takes the in-the-money formula, which returns CallAvg
                    // unchanged.
                    quote.CallTimeValue = quote.CallAvg;
                    return;
                }

                // 價內：扣除內含價值
                quote.CallTimeValue = Math.Round(quote.CallAvg + quote.StrikePrice - futurePrice, 1);
                // For example, strike 17000, future 17100 and CallAvg 180 give 80. A negative
                // result, meaning the premium is below intrinsic value, falls back to the put
                // side's time value.
                if (quote.CallTimeValue < 0)
                {
                    quote.CallTimeValue = quote.PutTimeValue;
                }
            }
            else if (CallPut == "Put")
            {
                // 深價內的權利金沿用 Call 的時間價值
                if (quote.PutAvg > 250)
                {
                    // This copies the call side's current time value, so the order in which the
                    // two sides are computed matters.
                    quote.PutTimeValue = quote.CallTimeValue;
                    return;
                }

                // 價外：權利金全部是時間價值
                if (quote.StrikePrice < futurePrice)
                {
                    // A strike below the futures price counts as out of the money for a put. An
                    // equal strike takes the formula below and keeps PutAvg.
                    quote.PutTimeValue = quote.PutAvg;
                    return;
                }

                // 價內：扣除內含價值
                quote.PutTimeValue = Math.Round(quote.PutAvg + futurePrice - quote.StrikePrice, 1);
                // For example, strike 17200, future 17100 and PutAvg 150 give 50. A negative
                // result falls back to the call side's time value.
                if (quote.PutTimeValue < 0)
                {
                    quote.PutTimeValue = quote.CallTimeValue;
                }
            }
        }
    }
}
