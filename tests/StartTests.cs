/*
 * Checks that TestHost.NewMain loads contracts from Res into GeneralContracts for each exchange
 * and into the string-keyed lookup tables, and that a malformed Moscow row is dropped while the
 * others still load. The second test edits the shared Res file and puts its text back afterwards.
 */
using System.IO;
using System.Linq;
using CortexUtility;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void ContractsOfResLoadIntoGeneralContractsAndLookupTables()
        {
            var main = TestHost.NewMain();
            foreach (var exchange in new[] { EXCHANGE.NSECASH, EXCHANGE.NSEFO, EXCHANGE.NSECUR, EXCHANGE.BSECASH, EXCHANGE.BSEFO, EXCHANGE.BSECUR, EXCHANGE.Moscow })
            {
                Assert.NotEmpty(main.GeneralContracts[exchange]);
                Assert.All(main.GeneralContracts[exchange].Values, c => Assert.Equal(exchange, c.Exchange));
                var key = exchange.ToString();
                // Concat lets an exchange pass when either table has entries under its enum name.
                Assert.NotEmpty(main.ExchangeWiseContractDictionary[key].Values.Concat(main.UniqueKeyWiseContractDictionary[key].Values));
            }
            // Token 35001 is also the first NIFTY leg the strategy tests use.
            Assert.Equal("NIFTY", main.GeneralContracts[EXCHANGE.NSEFO][35001].Symbol);
            Assert.Contains("NIFTY", main.InstrumentWiseListOfSymbols.Values.SelectMany(s => s));
            Assert.Contains("NORMAL", main.ExchangeWiseNormalOrSpreadDictionary["NSEFO"]);
            Assert.NotEmpty(main.SpreadContracts[EXCHANGE.NSEFO]);
        }

        [Fact]
        public void AShortMoscowRowIsSkippedAndTheOthersLoad()
        {
            var file = Path.Combine(TestHost.Bin, "Res", "moscow_fut.txt");
            var rows = File.ReadAllText(file);
            try
            {
                File.AppendAllText(file, "SiZ9||7099|Si-12.29|\n");
                var main = TestHost.NewMain();
                // Minus two: the appended row, plus exactly one other line of the file that yields
                // no contract.
                Assert.Equal(File.ReadAllLines(file).Length - 2, main.GeneralContracts[EXCHANGE.Moscow].Count);
                Assert.False(main.GeneralContracts[EXCHANGE.Moscow].ContainsKey(7099));
            }
            finally
            {
                // Runs even when an assert fails, so later NewMain calls read the unchanged file.
                File.WriteAllText(file, rows);
            }
        }
    }
}
