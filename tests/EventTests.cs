using System.Linq;
using LORMEVIA.Core;
using LORMEVIA.Gameplay.Events;
using LORMEVIA.Gameplay.Evolution;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace LORMEVIA.Tests
{
    public class EventTests : Host
    {
        private readonly GameEventService _events;
        private GameObject _screen;
        private TMP_Text[] _texts;
        private Transform _cards;
        private AudioSource _source;
        private AudioClip _selected, _lastSecond;

        public EventTests()
        {
            Boot();
            _events = G.GameEventService;
        }

        private static readonly string[] CardTexts =
            { "strategyDescription", "temporary1Text", "temporary2Text", "permanent1Text", "permanent2Text", "impulseText", "adaptationPointsText" };

        private static StrategyCardView CardPrefab()
        {
            var card = Child(Inactive("Prefabs"), "Card");
            var fields = CardTexts.Select(f => (f, (object)Text(card))).Concat(new[] { ("strategyCardImage", (object)Add<Image>(card)), ("selectButton", Button(card)) });
            var view = card.AddComponent<StrategyCardView>();
            foreach (var (field, value) in fields)
                Set(view, field, value);
            return view;
        }

        private void BuildSelection()
        {
            var scene = Inactive("EntryGameplayScene");
            _screen = Child(scene, "SelectionScreen");
            _texts = Enumerable.Range(0, 5).Select(_ => Text(_screen)).ToArray();
            _cards = Child(_screen, "Cards").transform;
            _source = Add<AudioSource>(scene);
            (_selected, _lastSecond) = (AudioClip.Create("selected", 1f), AudioClip.Create("last", 1f));
            var audio = Add<GameEventAudio>(scene, ("strategySelectedClip", _selected), ("selectionLastSecondClip", _lastSecond), ("audioSource", _source));
            var card = CardPrefab();
            Add<GameEventSelectionView>(scene, ("screenRoot", _screen), ("iconImage", Add<Image>(_screen)), ("titleText", _texts[0]),
                ("descriptionText", _texts[1]), ("durationText", _texts[2]), ("cardsContainer", _cards), ("cardPrefab", new[] { card, card, card }),
                ("selectionTimeText", _texts[3]), ("noChoiceAdaptationText", _texts[4]), ("gameEventAudio", audio));
            scene.SetActive(true);
        }

        [Fact]
        public void EventCycleWaitsSelectsRunsWithoutAChoiceAndWaitsAgain()
        {
            int awarded = 0;
            _events.AdaptationPointsAwarded += points => awarded += points;
            _events.Tick(19.5f);
            Assert.Equal((GameEventPhase.Waiting, 0.5f, 1f), (_events.Phase, _events.TimeUntilNextEvent, _events.OrbSpawnIntervalMultiplier));

            _events.Tick(0.5f);
            var current = _events.CurrentEvent;
            Assert.Equal((GameEventPhase.Selection, current.SelectionSeconds, 1f, 1f),
                (_events.Phase, _events.SelectionTimeRemaining, _events.GeneticsGainMultiplier, _events.OrbSpawnIntervalMultiplier));

            _events.Tick(current.SelectionSeconds);
            Assert.Equal((GameEventPhase.Active, current.DurationSeconds), (_events.Phase, _events.ActiveEventTimeRemaining));
            Assert.Equal(current.NoChoiceAdaptationPoints, awarded);
            Assert.Equal(current.NoChoiceAdaptationPoints, G.ResourceService.Adaptation);
            Assert.Equal((current.GeneticsGainMultiplier, current.OrbSpawnIntervalMultiplier, 1f),
                (_events.GeneticsGainMultiplier, _events.OrbSpawnIntervalMultiplier, _events.EnergyRateStrategyMultiplier));
            Assert.NotEqual(1f, _events.OrbSpawnIntervalMultiplier);

            _events.Tick(current.DurationSeconds);
            Assert.Equal((GameEventPhase.Waiting, 20f, 1f, null), (_events.Phase, _events.TimeUntilNextEvent, _events.OrbSpawnIntervalMultiplier, _events.CurrentEvent));
        }

        [Fact]
        public void SelectionScreenShowsTheEventAndItsCardsAndACardStartsTheEvent()
        {
            BuildSelection();
            Assert.False(_screen.activeSelf);
            _events.Tick(20f);
            var ev = _events.CurrentEvent;
            Engine.Frame(0.25f);

            Assert.True(_screen.activeSelf);
            Assert.Equal(new[] { ev.DisplayName.GetLocalizedString(), ev.Description.GetLocalizedString(), "30", "10с", $"+{ev.NoChoiceAdaptationPoints}" },
                _texts.Select(t => t.text));
            Assert.Equal(3, _cards.childCount);
            string Lines(int card) => string.Join("|", CardTexts.Select(f => Get<TMP_Text>(_cards.GetChild(card).GetComponent<StrategyCardView>(), f))
                .Select(t => t.gameObject.activeSelf ? t.text : "-"));
            Assert.Equal("Переждать, расходуя запасы.|Прирост энергии меняется|Организмы двигаются иначе|Без импульса ветки|-|-|2", Lines(0));
            var caution = ev.Strategies[2];
            Assert.Equal($"Затаиться и беречь организмы.|Организмов становится меньше|-|Импульс ветки: скидка 5 ОА|-|Скидка 5 ОА на «{caution.ImpulseBranch.ToDisplayName()}»|1", Lines(2));

            Get<Button>(_cards.GetChild(2).GetComponent<StrategyCardView>(), "selectButton").onClick.Invoke();

            Assert.Equal((GameEventPhase.Active, caution), (_events.Phase, _events.SelectedStrategy));
            Assert.Equal(1f, G.ResourceService.Adaptation);
            Assert.Equal(5, G.EvolutionTreeService.GetImpulse(caution.ImpulseBranch));
            Assert.Equal(caution.EnergyOrbStrategyMultiplier * 1f, _events.EnergyOrbStrategyMultiplier);
            Assert.False(_screen.activeSelf);

            _events.Tick(30f);
            _events.Tick(20f);
            Engine.Frame(0.1f);
            Assert.Equal(3, _cards.childCount);
        }

        [Fact]
        public void AChoiceOutsideTheSelectionOrOfAMissingStrategyDoesNothing()
        {
            _events.SelectStrategy(0);
            Assert.Equal((GameEventPhase.Waiting, null), (_events.Phase, _events.SelectedStrategy));
            _events.Tick(20f);
            _events.SelectStrategy(3);
            _events.SelectStrategy(-1);
            Assert.Equal((GameEventPhase.Selection, 0f), (_events.Phase, G.ResourceService.Adaptation));
        }

        [Fact]
        public void HudAndPanelShowTheWaitAndTheActiveEventAndThePanelHidesWithoutOne()
        {
            var scene = Inactive("Hud");
            GameObject waiting = Child(scene), active = Child(scene), panel = Child(scene);
            var texts = Enumerable.Range(0, 6).Select(_ => Text(scene)).ToArray();
            Add<GameEventHudView>(scene, ("waitingRoot", waiting), ("nextEventTimeText", texts[0]), ("activeRoot", active),
                ("eventTitleText", texts[1]), ("eventTimeLeftText", texts[2]));
            Add<GameEventPanelView>(scene, ("screenRoot", panel), ("titleText", texts[3]), ("descriptionText", texts[4]), ("timeRemainingText", texts[5]));
            scene.SetActive(true);
            Assert.Equal((true, false, false, "20с"), (waiting.activeSelf, active.activeSelf, panel.activeSelf, texts[0].text));

            _events.Tick(20f);
            var title = _events.CurrentEvent.DisplayName.GetLocalizedString();
            Assert.Equal((false, false, true, title), (waiting.activeSelf, active.activeSelf, panel.activeSelf, texts[3].text));

            _events.Tick(10f);
            _events.Tick(29.5f);
            Engine.Frame(0.1f);
            Assert.Equal((true, title, "1с", "1с"), (active.activeSelf, texts[1].text, texts[2].text, texts[5].text));

            _events.Tick(1f);
            Engine.Frame(0.1f);
            Assert.Equal((true, false, "20с"), (waiting.activeSelf, panel.activeSelf, texts[0].text));
        }

        [Fact]
        public void SelectionPlaysTheLastSecondClipOnceAndTheSelectedClipOnAChoice()
        {
            BuildSelection();
            _events.Tick(20f);
            Engine.Frame(0.1f);
            _events.Tick(8.5f);
            Engine.Frame(0.1f);
            Assert.Empty(_source.played);

            _events.Tick(0.5f);
            Engine.Frame(0.1f);
            Engine.Frame(0.1f);
            Assert.Equal(new[] { _lastSecond }, _source.played);

            Get<Button>(_cards.GetChild(0).GetComponent<StrategyCardView>(), "selectButton").onClick.Invoke();
            Assert.Equal(new[] { _lastSecond, _selected }, _source.played);
        }
    }
}
