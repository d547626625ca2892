/*
 * Loads a tier table from the OddsSheet text asset in Resources on Awake, then precomputes
 * ScratcherSplits from it. GetResult draws a weighted random tier index from each tierN element's
 * percent, walking the tiers in order from tier0. SplitValues reads the nonzero values/x1 to x3
 * numbers of every tier and, for each column, records which of those numbers pair with another to
 * make each value. Test simulates 5000 draws and writes the tallies to a file.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Gets outcome when game starts
/// </summary>
public class OddsEngine : MonoBehaviour 
{
	//XML of the tier odds and values
	public XElement OddsSheet;

	private static OddsEngine _instance;
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static OddsEngine Instance { get { return _instance; } }

	/// <summary>
	/// The number of splits for each tier
	/// </summary>
	XElement ScratcherSplits;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		_instance = this;
		// Fails if the asset is missing or is not well-formed XML. SplitValues must come after
		// this line because it reads OddsSheet.
		OddsSheet = XElement.Parse(((TextAsset)Resources.Load("OddsSheet")).text);
		SplitValues();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
	}

	/// <summary>
	/// Gets the result.
	/// </summary>
	/// <returns>The result.</returns>
	public int GetResult()
	{
		// The percents act as cumulative bands over 0 to 100. Example: with tier0 at 50 and tier1
		// at 30, a draw of 62 passes tier0 (62 >= 50), reaches 80 at tier1 and returns 1.
		float result = Random.Range(0f,100f);

		int winTier = 0;
		float percentWin = (float)OddsSheet.Element("tier"+winTier).Element("percent");
		// The percents must sum to more than the draw; if the running total never exceeds it, the
		// loop reaches a missing tier element and the float cast throws.
		while(result >= percentWin)
		{
			winTier++;
			percentWin += (float)OddsSheet.Element("tier"+winTier).Element("percent");
		}

		return winTier;
	}

	/// <summary>
	/// Splits the values.
	/// </summary>
	public void SplitValues()
	{
		List<List<int>> values = new List<List<int>>();
		for(int i=1;i<4;i++)
		{
			values.Add(new List<int>());
			// Column i collects, in document order, the nonzero x{i} values of every element whose
			// name contains tier; each such element needs values/x1 to x3.
			values[i-1].AddRange(
				OddsSheet.Elements().Where(t => t.Name.ToString().Contains("tier") && (int)t.Element("values").Element("x"+i) != 0)
					.Select(t=>(int)t.Element("values").Element("x"+i)).ToList()
				);
		}

		ScratcherSplits = new XElement("splits");

		for(int i=1;i<4;i++)
		{
			ScratcherSplits.Add(new XElement("tier"+i));
			foreach(int value in values[i-1])
			{
				ScratcherSplits.Element("tier"+i).Add(new XElement("v"+value));
				// Lists every column number v with v = value - e for some column number e, so each
				// split appears once per ordering. Example: with column values 2, 3 and 5, v5 gets
				// "3,2" while v2 and v3 get nothing.
				foreach(int er in values[i-1].SelectMany(e=>values[i-1].Where(v=>v == value - e)))
				{
					ScratcherSplits.Element("tier"+i).Element("v"+value).SetValue(ScratcherSplits.Element("tier"+i).Element("v"+value).Value + er + ",");

				}

				// Trims the trailing comma; values with no split stay as empty elements.
				if(ScratcherSplits.Element("tier"+i).Element("v"+value).Value != string.Empty)
					ScratcherSplits.Element("tier"+i).Element("v"+value).SetValue(ScratcherSplits.Element("tier"+i).Element("v"+value).Value.TrimEnd(','));
			}
		}
	}

	/// <summary>
	/// Dev purposes only
	/// </summary>
	/// <returns>The test.</returns>
	private IEnumerator Test()
	{
		yield return null;
		XElement testrun = new XElement("testresults");
		testrun.Add(new XElement("tally"));

		testrun.Element("tally").Add(new XElement ("totalwinnings"));

		testrun.Add(new XElement("runs"));

		// Each run stores a tier index from GetResult. The tally below covers tier0 to tier11, so
		// the sheet needs those twelve tiers, each with a value element.
		for(int i=0; i<5000; i++)
			testrun.Element("runs").SetElementValue("run"+i,GetResult());

		for(int i=0;i<12;i++)
		{
			testrun.Element("tally").Add(new XElement("tier"+i));
			testrun.Element("tally").Element("tier"+i).SetElementValue("count", testrun.Element("runs").Elements().Count(r=>(int)r==i));
			testrun.Element("tally").Element("tier"+i).SetElementValue("amountwon", (int)OddsSheet.Element("tier"+i).Element("value") * testrun.Element("runs").Elements().Count(r=>(int)r==i));
		}

		try
		{
			int total = testrun.Element("tally").Elements().Where(t=>t.HasElements).Sum(v=>(int)v);
			testrun.Element("tally").Element("totalwinnings").SetValue(total);
		}
		catch(System.OverflowException e)
		{
			Debug.Log(e);
		}

		// Writes the result to TestRun.xml under Application.persistentDataPath, replacing any
		// earlier file.
		testrun.Save(Application.persistentDataPath + "/TestRun.xml");
		Debug.Log("Test Run Complete");
	}
}
