using System.Collections.Generic;
using System.IO;
using System.Linq;
using LORMEVIA.AudioSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LORMEVIA.Tests
{
    public class AudioTests : Host
    {
        [Fact]
        public void MusicPlaysEveryClipOnceInAShuffledOrderFadingInAndOut()
        {
            var clips = Enumerable.Range(1, 3).Select(i => AudioClip.Create("track" + i, 10f)).ToList();
            var scene = Inactive("Music");
            var manager = Add<SimpleAudioManager>(scene, ("audioClips", clips), ("fadeDuration", 1f));
            var source = manager.GetComponent<AudioSource>();
            source.volume = 0.8f;
            scene.SetActive(true);
            var volumes = new List<float>();

            for (int frame = 0; frame < 400 && source.played.Count < 7; frame++)
            {
                Engine.Frame(0.25f);
                volumes.Add(source.volume);
            }

            Assert.Equal(0.2f, volumes[0], 3);
            Assert.Equal(0.8f, volumes[20], 3);
            Assert.InRange(volumes[38], 0.01f, 0.79f);
            Assert.Equal(clips, source.played.Take(3).OrderBy(c => c.name));
            Assert.Equal(clips, source.played.Skip(3).Take(3).OrderBy(c => c.name));
        }

        [Fact]
        public void MusicWithoutClipsWarnsAndPlaysNothing()
        {
            var output = new StringWriter();
            System.Console.SetOut(output);
            var scene = Inactive("Music");
            var source = Add<SimpleAudioManager>(scene).GetComponent<AudioSource>();
            scene.SetActive(true);

            Engine.Frame(0.25f);

            System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
            Assert.Contains("Список треков пуст", output.ToString());
            Assert.Empty(source.played);
        }

        [Fact]
        public void ClickableSetsTheImageAlphaThreshold()
        {
            var scene = Inactive("Scene");
            var clickable = Add<Clickable>(scene);
            clickable.alphaThreshold = 0.3f;
            scene.SetActive(true);

            Engine.Frame(0.02f);

            Assert.Equal(0.3f, clickable.GetComponent<Image>().alphaHitTestMinimumThreshold);
        }
    }
}
