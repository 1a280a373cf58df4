/*
 * Drives the home carousel with simulated swipes and reads back the chosen animal, name label,
 * card size and play-button state after each one. Before the scene loads, the setup adds a fly-in
 * tween to the cards and an extra full-version slot with id 13. The swipes then walk the strip
 * right, wrap it round past animal 0 to slot 13, and bring it back. Swipe presses the swipe
 * catcher, drags it by dx over 0.1 s, releases it and waits 0.5 s.
 */
using UnityEngine;
using Xunit;

public class CarouselTests
{
	static void Swipe(MainScene s, float dx)
	{
		Player.Press(s.Scroll.SwipeCatcher);
		Player.MoveBy(new Vector3(dx, 0f), 0.1f);
		Player.Release();
		// The 0.5 s wait gives the strip time to settle on its slot before the caller asserts.
		Player.Wait(0.5f);
	}

	// Carousel: cards fly in, small animals load, swipes move the strip, the centred card is chosen.
	[Fact]
	public void SwipesMoveTheCarouselAndTheCentredAnimalIsChosen()
	{
		EngineHost.Reset();
		TweenPosition flyIn = null;
		var s = MainScene.Load(m =>
		{
			// Card 1's ill-state size is set to 250×200. This lets the test tell it apart from the
			// 325×260 the card shows while it is centred.
			m.SmallAnimals.IllStateSpriteSize[1] = new Vector2(250f, 200f);
			var cards = Make.Object("Cards", m.HomeScreen.transform, new Vector3(0f, 100f));
			flyIn = cards.AddComponent<TweenPosition>();
			flyIn.from = new Vector3(0f, 900f);
			flyIn.duration = 0.5f;
			// The tween is left disabled here. The check right after load expects the cards
			// partway through the fly-in, so the load itself has to start it.
			flyIn.enabled = false;
			cards.AddComponent<UIAnimalsMove>().Tweener = flyIn;
			// The full-version card, the carousel's last slot (id ANIMAL_AMOUNT).
			m.Scroll.X = Make.Append(m.Scroll.X, -5200f);
			// The same slot is appended to all three parallel arrays (position -5200, id 13 and
			// its name), so the last entry of each describes one card.
			m.Scroll.Connection = Make.Append(m.Scroll.Connection, 13);
			m.AnimalRotation.AnimalNames = Make.Append(m.AnimalRotation.AnimalNames, "full_version");
			var select = m.IABPanel.FullVersionOnScroll.AddComponent<AutoSelect>();
			(select.Data, select.AnimalId, select.Transform) = (m.Scroll, 13, select.transform);
			(select.Tex = select.gameObject.AddComponent<UITexture>()).mainTexture = Make.Blank;
			select.CheckSprite = Make.Add<UISprite>("Check", select.transform);
		});
		// The cards must be strictly between the start height 900 and the target 100, so the
		// fly-in has begun but not ended. After 0.6 s more they must sit at 100 exactly.
		Assert.InRange(flyIn.transform.localPosition.y, 101f, 899f);
		Player.Wait(0.6f);
		Assert.Equal(new Vector3(0f, 100f), flyIn.transform.localPosition);
		var card = s.SmallAnimals.AnimalsIcon[1];
		Assert.Equal("Ill1", card.mainTexture.name);
		Assert.False(s.SmallAnimals.CheckIcons[1].activeSelf);
		Assert.Equal("bear", s.AnimalRotation.AnimalName.text);

		// A -300 drag moves one slot: the id goes from 0 to 1 and the strip to x = -400. Slots are
		// therefore 400 apart, which fits slot 13 at 13 × -400 = -5200.
		Swipe(s, -300f);
		Assert.Equal(1, s.AnimalRotation.CurrentAnimalId);
		Assert.Equal("goat", s.AnimalRotation.AnimalName.text);
		Assert.Equal(-400f, s.Scroll.transform.localPosition.x);
		Assert.Equal((325, 260), (card.width, card.height));
		Assert.Equal(ButtonUpdater.AnimalStatus.Play, s.ButtonUpdater.GetCurrentStatus());
		Assert.Equal("button_play", s.ButtonUpdater.Button.spriteName);
		Assert.True(s.ButtonUpdater.ButtonAnimation.isPlaying);

		// A 50 drag is too short to change slot, so the chosen id stays 1.
		Swipe(s, 50f);
		Assert.Equal(1, s.AnimalRotation.CurrentAnimalId);

		// Two +300 drags from id 1 pass id 0 and wrap round to the last slot, 13. That is the
		// full-version card, whose status is Buy.
		Swipe(s, 300f);
		Swipe(s, 300f);
		Assert.Equal(13, s.AnimalRotation.CurrentAnimalId);
		Assert.Equal(ButtonUpdater.AnimalStatus.Buy, s.ButtonUpdater.GetCurrentStatus());
		Assert.True(s.ButtonUpdater.PurchaseStateIcons.activeSelf);
		Assert.True(s.ButtonUpdater.ButtonAnimation.isPlaying);

		Swipe(s, 300f);
		Assert.Equal(12, s.AnimalRotation.CurrentAnimalId);
		Assert.False(s.ButtonUpdater.PurchaseStateIcons.activeSelf);
		Assert.Equal((250, 200), (card.width, card.height));
		Assert.Equal(ButtonUpdater.AnimalStatus.Bought, s.ButtonUpdater.GetCurrentStatus());
		Assert.Equal("6 000", s.ButtonUpdater.ButtonLabel[4].GetComponent<UILabel>().text);
		Assert.True(s.ButtonUpdater.RewardUnlockButton.activeSelf);
		Assert.False(s.ButtonUpdater.ButtonAnimation.isPlaying);

		// A touch stops the strip between slots; it goes on to its slot once left alone for MoverDelay.
		Player.Press(s.Scroll.SwipeCatcher);
		Player.MoveBy(new Vector3(-300f, 0f), 0.1f);
		Player.Release();
		Player.Wait(0.1f);
		Player.Click(s.Scroll.SwipeCatcher);
		Player.Wait(2f);
		Assert.InRange(s.Scroll.transform.localPosition.x, -5100f, -4900f);
		Player.Wait(1.5f);
		Assert.Equal(-5200f, s.Scroll.transform.localPosition.x);
		Assert.Equal(13, s.AnimalRotation.CurrentAnimalId);
		Assert.Empty(EngineHost.Errors);
	}
}
