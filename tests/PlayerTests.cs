/*
 * Builds the full city scene with CityScene.Build and drives the player's HUD, camera, animation
 * events, rope, cars and car sensor through single frames and timed runs. Results are read from
 * active flags, button interactability, transforms, rigidbodies, HUD text or captured console
 * output.
 */
using System;
using System.IO;
using System.Linq;
using Controllers;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests
{
    public PlayerTests()
    {
        Engine.Reset();
    }

    private static bool Interactable(GameObject button)
    {
        return button.GetComponent<Button>().interactable;
    }

    [Fact]
    public void HudSwitchesButtonsMovesTheCrosshairAndRunsOrCancelsTheCooldown()
    {
        var s = CityScene.Build();
        Engine.Frame();
        s.Ui.UseCarButton(false);
        s.Ui.RopeButton(false);
        Assert.False(s.UseCarButton.activeSelf || Interactable(s.RopeButton));

        // A crosshair at the right edge, mid-height, hides the default crosshair and gives a ray
        // whose x direction lies between 0.7 and 0.75.
        s.Ui.CrosshairPos(new Vector3(Screen.width, Screen.height / 2, 0));
        Ray ray;
        Assert.True(s.Ui.CrosshairRay(out ray));
        Assert.False(s.DefaultCrosshair.activeSelf);
        Assert.InRange(ray.direction.x, 0.7f, 0.75f);

        s.Ui.StartAttackCooldown();
        Assert.False(Interactable(s.AttackButton));
        var fill = s.AttackButton.GetComponentsInChildren<Image>()[0];
        // The fill is about half after 1.5 s and empty after 3.1 s in all, with the button usable
        // again.
        Engine.Run(1.5f);
        Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
        Engine.Run(1.6f);
        Assert.Equal(0, fill.fillAmount);
        Assert.True(Interactable(s.AttackButton));

        // Setting the time cancels a running cooldown.
        s.Ui.StartAttackCooldown();
        Engine.Run(1);
        s.Ui.SetAttackCooldownTime(5);
        Engine.Run(1);
        Assert.True(Interactable(s.AttackButton) && fill.fillAmount == 0);
    }

    [Fact]
    public void EachModeShowsItsPanelsAndAHiddenCrosshairGivesNoRay()
    {
        var s = CityScene.Build();
        Engine.Frame();
        GameObject[] panels = { s.WalkingPanel, s.FlyingPanel, s.DrivingPanel, s.ClimbingPanel };
        for (int m = 0; m < 4; m++)
        {
            // Casting 0 to 3 walks the modes in panel order. Only the matching panel is shown, the
            // driving canvas only in mode 2 and the crosshair only in mode 0.
            s.Ui.CurrentMode = (UiManager.Mode)m;
            for (int p = 0; p < 4; p++) Assert.Equal(p == m, panels[p].activeSelf);
            Assert.Equal(m == 2, s.DrivingCanvas.activeSelf);
            Assert.Equal(m == 0, s.Crosshair.activeSelf);
        }
        // The loop ends in mode 3, where the crosshair is hidden, so no ray is given. In walking
        // mode, passing false to CrosshairPos also gives none and shows the default crosshair.
        Ray ray;
        Assert.False(s.Ui.CrosshairRay(out ray));
        s.Ui.CurrentMode = UiManager.Mode.Walking;
        s.Ui.CrosshairPos(Vector3.zero, false);
        Assert.True(s.DefaultCrosshair.activeSelf);
        Assert.False(s.Ui.CrosshairRay(out ray));
    }

    [Fact]
    public void CameraEasesTowardThePlayerAndTurnsToItsHeading()
    {
        var s = CityScene.Build();
        Engine.Frame();
        s.Player.transform.position = new Vector3(10, 0, 0);
        s.Player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Engine.Frame();
        // One frame after the player jumps to x 10, the camera has moved only about one unit.
        // Three seconds later it has arrived and matches the 90 degree heading.
        Assert.InRange(s.Camera.transform.position.x, 0.5f, 1.5f);
        Engine.Run(3);
        Assert.InRange(s.Camera.transform.position.x, 9.9f, 10);
        Assert.InRange(s.Camera.transform.rotation.eulerAngles.y, 89.9f, 90.1f);

        // A flying player points down: its heading is tipped back by 90 degrees.
        s.Ui.CurrentMode = UiManager.Mode.Flying;
        s.Player.transform.rotation = Quaternion.Euler(90, 45, 0);
        Engine.Run(1);
        Assert.InRange(s.Camera.transform.rotation.eulerAngles.y, 44.9f, 45.1f);
    }

    [Fact]
    public void AnimationEventsActAndKickAndBazookaReachOnlyWhatIsInRange()
    {
        var s = CityScene.Build();
        // The kick sets the first destructable's velocity to (0,0,5) and leaves the copy at z -1
        // kinematic. A further copy at z 16 tests the rocket's reach.
        s.Player.transform.position = new Vector3(5, 0, 3);
        var w0 = CityScene.Make("W0", s.Player.transform);
        var w1 = CityScene.Make("W1", s.Player.transform);
        s.Player.GetComponent<PlayerController>().Set("weapons", new[] { w0, w1 });
        var near = s.Destructables[0];
        var behind = GameObject.Instantiate(near.gameObject, new Vector3(5, 0, -1), Quaternion.identity);
        var far = GameObject.Instantiate(near.gameObject, new Vector3(5, 0, 16), Quaternion.identity);
        Engine.Frame();

        s.Animator.OnAnimationKick();
        Assert.Equal(new Vector3(0, 0, 5), near.GetComponent<Rigidbody>().velocity);
        Assert.True(behind.GetComponent<Rigidbody>().isKinematic);
        s.Animator.OnAnimationChangeWeapon();
        Assert.True(w1.activeSelf && !w0.activeSelf);

        // The blast at the barrel ahead reaches the one behind, not the far one.
        s.Animator.OnAnimationBazookaShot();
        Engine.Frame();
        // Destroyed objects compare equal to null, so near and behind are gone, while the far copy
        // stays kinematic and the attack button is locked.
        Assert.True(near == null && behind == null);
        Assert.NotNull(GameObject.Find("RocketExplosion(Clone)"));
        Assert.True(far.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Interactable(s.AttackButton));

        s.Ui.RopeButton(false);
        // The end event unlocks both the attack button and the rope button.
        s.Animator.OnAnimationEnd();
        Assert.True(Interactable(s.AttackButton) && Interactable(s.RopeButton));

        s.Animator.OnAnimationReload();
        // The game music and the reload sound.
        Assert.Equal(2, GameObject.FindObjectOfType<AudioManager>().GetComponentsInChildren<AudioSource>().Count(a => a.isPlaying));
    }

    [Fact]
    public void RopeCatchesOnlyWithinItsLength()
    {
        var s = CityScene.Build();
        // The wall is 1 unit deep. At z 60 the rope misses and nothing changes; moved to z 30, it
        // pulls the player onto the near face at 29.5 and switches to climbing.
        var wall = CityScene.MakeBox("Wall", null, new Vector3(0, 0, 60), new Vector3(10, 10, 1));
        Engine.Frame();
        s.Animator.OnThrowRope();
        Assert.Equal(Vector3.zero, s.Player.transform.position);
        Assert.Equal(UiManager.Mode.Walking, s.Ui.CurrentMode);

        wall.transform.position = new Vector3(0, 0, 30);
        s.Animator.OnThrowRope();
        Assert.Equal(new Vector3(0, 0, 29.5f), s.Player.transform.position);
        Assert.True(s.ClimbingPanel.activeSelf && !s.WalkingPanel.activeSelf);
    }

    [Fact]
    public void ACarTakenAndLeftFollowsThePlayerAndCountsAsParked()
    {
        var s = CityScene.Build();
        Engine.Run(2.5f);
        var car = GameObject.FindObjectsOfType<CarController>().First(c => c.transform.position.magnitude > 70);
        var rcc = car.GetComponent<RCCCarControllerV2>();
        car.Activate(true);
        Assert.True(rcc.enabled && rcc.engineRunning);
        car.Activate(false);
        Engine.Frame();
        Assert.False(rcc.enabled || rcc.engineRunning);
        // Held by the parked-car brake, so the AI no longer drives it.
        Assert.Equal(1000, rcc.RearLeftWheelCollider.brakeTorque);

        // Parking the same car twice moves it between the counts only once: 3 + 3 becomes 2 + 4.
        s.Traffic.MakeCarParked(car);
        s.Traffic.MakeCarParked(car);
        Engine.Frame();
        Assert.Equal("Cars: 2 + 4\n", s.CarsText.text);
    }

    [Fact]
    public void ACarEnteringTheSensorIsLogged()
    {
        var s = CityScene.Build();
        // The trigger box is a child of the player, 10 units ahead. Moving the car into it makes
        // the trigger log its id and the car's name.
        var sensor = CityScene.MakeBox("Sensor", s.Player.transform, new Vector3(0, 0, 10), new Vector3(4, 4, 4), true);
        sensor.gameObject.AddComponent<CarTrigger>().id = 2;
        var car = CityScene.BuildCar();
        var log = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(log);
        car.transform.position = new Vector3(0, 0, 10);
        Engine.Frame();
        Console.SetOut(stdout);
        Assert.Contains("[2] Car in sight Car", log.ToString());
    }
}
