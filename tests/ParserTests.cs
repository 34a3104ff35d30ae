/*
 * The game's small readers: JSON.ParseJSON and XMLNode's path lookup.
 */
using System.Collections;
using Xunit;

public class ParserTests
{
	[Fact]
	public void JsonListsHoldOnlyTheirValues()
	{
		// Two top-level keys: list "a" holds two objects and list "c" is empty, so the counts
		// below check that each list keeps only its own values.
		Hashtable json = JSON.ParseJSON("{\"a\":[{\"b\":\"1\"},{\"b\":\"2\"}],\"c\":[]}");
		Assert.Equal(2, json.Count);
		Assert.Equal(2, ((ArrayList)json["a"]).Count);
		Assert.Equal("2", ((Hashtable)((ArrayList)json["a"])[1])["b"]);
		Assert.Empty((ArrayList)json["c"]);
	}

	[Fact]
	public void XmlPathGoesThroughNestedNodesAndLists()
	{
		// The path runs doc>root>items>0>name. The "0" step picks the first entry of the
		// XMLNodeList instead of naming a key.
		XMLNode item = new XMLNode();
		item["name"] = "x";
		XMLNodeList items = new XMLNodeList();
		items.Add(item);
		XMLNode root = new XMLNode();
		root["items"] = items;
		XMLNode doc = new XMLNode();
		doc["root"] = root;
		Assert.Equal("x", doc.GetValue("root>items>0>name"));
	}
}
