/*
 * Checks the audio manager through the engine host: looping music on one source, short sounds from
 * a pool of eight, positioned one-shot objects, sounds attached to scene objects for a set time,
 * and logging of unknown clip names. xUnit builds a new instance for each test, so every test
 * begins with the Engine.Reset() in the constructor, and time moves only through Engine.Frame and
 * Engine.Run.
 */
using System;
using System.IO;
using System.Linq;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioTests
{
    public AudioTests()
    {
        Engine.Reset();
    }

    // The music source, then the 8 pooled ones.
    private static AudioSource[] Sources()
    {
        // The AudioManager object must already exist; tests that place none call the manager
        // first, which is expected to create it.
        return GameObject.Find("AudioManager").GetComponentsInChildren<AudioSource>();
    }

    // Played by an AudioManager that the scene holds, or by one made on the first sound.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MusicClickPointSoundAndExplodePlay(bool inScene)
    {
        // With inScene false no manager is placed, and the first sound is expected to create one,
        // so both runs check the same results.
        if (inScene) CityScene.Make("AudioManager").AddComponent<AudioManager>();
        CityScene.Make("GameManager").AddComponent<GameManager>();
        var button = CityScene.Make("Button").AddComponent<ClickSound>().GetComponent<Button>();
        // A destroyDelay of 3 s means the bomb is still there after the 1.1 s run and gone after 2
        // s more.
        var bomb = CityScene.Make("Bomb").AddComponent<Explode>().Set("destroyDelay", 3f).gameObject;
        Engine.Frame();
        Assert.True(Sources()[0].isPlaying);
        Assert.Equal("Game", Sources()[0].clip.name);
        var boom = bomb.GetComponent<AudioSource>();
        Assert.True(boom.isPlaying && !boom.loop && boom.spatialBlend == 1 && boom.maxDistance == 100);
        Assert.Equal("Explosion", boom.clip.name);

        button.onClick.Invoke();
        // Exactly one playing, non-looping source means the click took one pooled source, and the
        // music source, which is also playing, loops.
        Assert.Single(Sources(), s => s.isPlaying && !s.loop);
        AudioManager.PlaySound("KickCar", new Vector3(1, 2, 3));
        var shot = GameObject.Find("One shot audio");
        Assert.Equal(new Vector3(1, 2, 3), shot.transform.position);
        Assert.Equal("KickCar", shot.GetComponent<AudioSource>().clip.name);

        // By 1.1 s the one-shot object and the bomb's own source are both gone. Assert.False and
        // Assert.True on an object use Unity's bool conversion, which is false once the object is
        // destroyed.
        Engine.Run(1.1f);
        Assert.False(shot);
        Assert.Null(bomb.GetComponent<AudioSource>());
        Assert.True(bomb);
        Engine.Run(2);
        Assert.False(bomb);
    }

    [Fact]
    public void SameTrackIsNotRestartedOtherSwitchesStopStops()
    {
        AudioManager.PlayMusic("Game");
        Engine.Run(0.5f);
        // Asking again for the track that is playing keeps its place, about 0.5 s in, and only
        // sets the new volume.
        AudioManager.PlayMusic("Game", 0.2f);
        var music = Sources()[0];
        Assert.InRange(music.time, 0.45f, 0.55f);
        Assert.Equal(0.2f, music.volume);
        // A different name swaps the clip on the same source and starts it from 0.
        AudioManager.PlayMusic("Menu");
        Assert.Equal("Menu", music.clip.name);
        Assert.Equal(0, music.time);
        AudioManager.StopMusic();
        Assert.False(music.isPlaying);
        AudioManager.PlayMusic("Menu");
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void SoundIsDroppedWhileAllEightPlay()
    {
        // Eight clicks fill all eight pooled sources, so Reload at 0.5 s finds none free and is
        // expected to be dropped; nothing plays at 1.1 s.
        for (int i = 0; i < 8; i++) AudioManager.PlaySound("Click");
        Assert.All(Sources().Skip(1), s => Assert.True(s.isPlaying));
        Engine.Run(0.5f);
        AudioManager.PlaySound("Reload");
        Engine.Run(0.6f);
        Assert.DoesNotContain(Sources(), s => s.isPlaying);
    }

    [Fact]
    public void LoopingSourceIsRemovedFromItsObjectAfterItsTime()
    {
        var car = CityScene.Make("Car");
        // With a target object and a 2 s time, the sound is a looping 3-D source put on that
        // object and removed after 2 s, while the object stays.
        var fire = AudioManager.PlaySound("Fire", car, 2f, 1, 5, 50);
        Assert.Same(fire, car.GetComponent<AudioSource>());
        Assert.True(fire.loop && fire.spatialBlend == 1);
        Engine.Run(1.5f);
        Assert.True(fire.isPlaying);
        Engine.Run(0.6f);
        Assert.Null(car.GetComponent<AudioSource>());
        Assert.True(car);
    }

    [Fact]
    public void UnknownNameLogsAndPlaysNothing()
    {
        var car = CityScene.Make("Car");
        var log = new StringWriter();
        var console = Console.Out;
        // Console output is captured so the log lines can be counted, and it is restored before
        // the asserts.
        Console.SetOut(log);
        AudioManager.PlayMusic("Nope");
        AudioManager.PlaySound("Nope");
        AudioManager.PlaySound("Nope", Vector3.zero);
        Assert.Null(AudioManager.PlaySound("Nope", car, 1));
        Console.SetOut(console);
        // Four failed calls write four messages, and splitting on the message text gives one more
        // piece than there are matches, which makes 5.
        Assert.Equal(5, log.ToString().Split("Не загружен аудио клип \"Nope\"").Length);
        Assert.DoesNotContain(Sources(), s => s.isPlaying);
        Assert.Null(car.GetComponent<AudioSource>());
        Assert.Null(GameObject.Find("One shot audio"));
    }
}
