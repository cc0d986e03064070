using System.IO;
using Xunit;

// The game's core under the jobs: its data tables, read from the shipped bundles by the first commit's managers.
public class CoreTests
{
	[Fact]
	public void AManagerLoadsItsTableFromTheShippedBundleAndFindsRows()
	{
		using (GameRun aRun = new GameRun())
		{
			aRun.ToTitle();
			object aRow = aRun.Call("TFileMonster.Self.mMonster", "FindData", 5);
			Assert.Equal(400005, GameRun.Member(aRow, "NameID"));
			Assert.Equal((byte)3, GameRun.Member(aRow, "STAR"));
			Assert.Equal((byte)1, aRun.Call("TFileMonster.Self", "GetSpAtk", 1));
		}
	}

	// A repeated id keeps the first row and is logged; a missing id gives empty text.
	[Fact]
	public void UITextKeepsTheFirstOfARepeatedIdAndGivesNothingForAMissingOne()
	{
		string aData = Directory.CreateTempSubdirectory("game-data").FullName;
		foreach (string aFile in Directory.GetFiles(GameRun.ShippedData, "*", SearchOption.AllDirectories))
		{
			string aCopy = Path.Combine(aData, Path.GetRelativePath(GameRun.ShippedData, aFile));
			Directory.CreateDirectory(Path.GetDirectoryName(aCopy));
			File.Copy(aFile, aCopy);
		}
		string aTable = Directory.GetFiles(aData, "SangoGemUIText.xml", SearchOption.AllDirectories)[0];
		string aText = File.ReadAllText(aTable);
		File.WriteAllText(aTable, aText.Replace("</ArrayOfTUITextData>", "<TUITextData><ID>200014</ID><UIText_TW>Second</UIText_TW></TUITextData></ArrayOfTUITextData>"));

		using (GameRun aRun = new GameRun(iDataPath: aData))
		{
			aRun.ToTitle();
			Assert.Contains("TUITextData ID 200014 repeat", aRun.Log.ToString());
			Assert.NotEqual("Second", aRun.Call("TUITextManager.Self", "GetUIText", 200014));
			Assert.NotEqual("", aRun.Call("TUITextManager.Self", "GetUIText", 200014));
			Assert.Equal("", aRun.Call("TUITextManager.Self", "GetUIText", 999999));
		}
	}
}
