/*
 * Checks the CarTest colour editor through the host's GUI. Moving slider 0 must write the edited
 * colour into car 0's five-entry colour table without growing it. "Copy", then "<", then "Paste"
 * must carry that colour to car 7, and onto the front body sprite of the single car shown.
 */
using UnityEngine;
using Xunit;

/// <summary>CarTest, the colour editor, on the example's car instantiator (needs example/Example.csproj).</summary>
public class DesignerToolsCarTests : GameTest
{
	[Fact]
	public void CarTestWritesTheEditedColourIntoTheColourTable()
	{
		CarInstantiator cars = Scenes.CarInstantiator();
		new GameObject("CarTest").AddComponent<CarTest>().instantiator = cars;
		Host.Frame();
		Host.SetGUISlider(0, 0.25f);
		Host.Frame();
		Color edited = new Color(0.25f, 0, 0, 1);
		Assert.Equal(edited, cars.GetCar(0).colors[0]);
		Assert.Equal(5, cars.GetCar(0).colors.Length);

		Host.ClickGUI("Copy");
		Host.Frame();
		// The test expects "<" from car 0 to wrap round to car 7, the car that receives the paste.
		Host.ClickGUI("<");
		Host.Frame();
		Host.ClickGUI("Paste");
		Host.Frame();
		Assert.Equal(edited, cars.GetCar(7).colors[0]);
		PackedSprite front = ((CarUseMask)Assert.Single(Object.FindObjectsOfType(typeof(CarUseMask)))).transform.parent.Find("BodyGraphics/Front").GetComponent<PackedSprite>();
		Assert.Equal(edited, front.color);
	}
}
