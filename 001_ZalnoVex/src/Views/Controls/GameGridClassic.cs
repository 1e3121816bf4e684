using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ZalnoVex.Helpers;
using ZalnoVex.Models;

namespace ZalnoVex.Views.Controls
{
    /// <summary>
    /// The memory game: two cards for each word, its word and its translation, face down and
    /// shuffled. Two cards turned up stay up when they belong to the same word; otherwise they turn
    /// back down after a moment and count as a wrong answer. Every pair turned is an attempt.
    /// </summary>
    public class GameGridClassic : Grid
    {
        const int MillisecondsWrongPairShown = 1000;
        readonly List<(Button Card, GridCardValue Value)> _cards = new List<(Button, GridCardValue)>();
        (Button Card, GridCardValue Value)? _firstTurned;
        bool _waitingForWrongPair;
        int _wordCount;
        int _pairsFound;
        int _attempts;
        int _wrongAnswers;

        /// <summary>
        /// Called with the number of words, the attempts and the wrong answers once all pairs are found.
        /// </summary>
        public Action<(int totalCount, int attempts, int wrongAnswers)> MemoryFinished { get; set; }

        public void SetData(List<Word> words)
        {
            var values = new List<GridCardValue>();
            for (int i = 0; i < words.Count; i++)
            {
                values.Add(new GridCardValue { Identifier = i, Text = words[i].OriginalWord });
                values.Add(new GridCardValue { Identifier = i, Text = words[i].TranslatedWord });
            }
            values.Shuffle();

            _wordCount = words.Count;
            _pairsFound = _attempts = _wrongAnswers = 0;
            _firstTurned = null;
            _cards.Clear();
            Children.Clear();
            int columns = (int)Math.Ceiling(Math.Sqrt(values.Count));

            for (int i = 0; i < values.Count; i++)
            {
                var card = new Button
                {
                    Text = string.Empty,
                    BackgroundColor = AppConfigConstants.AppTheme.ColorBaseColor2,
                    TextColor = Color.Black,
                    CornerRadius = 5
                };
                var entry = (card, values[i]);
                card.Clicked += (sender, e) => OnCardTapped(entry);
                _cards.Add(entry);
                Children.Add(card, i % columns, i / columns);
            }
        }

        void OnCardTapped((Button Card, GridCardValue Value) tapped)
        {
            if (_waitingForWrongPair || !string.IsNullOrEmpty(tapped.Card.Text))
            {
                return;
            }

            tapped.Card.Text = tapped.Value.Text;

            if (_firstTurned == null)
            {
                _firstTurned = tapped;
                return;
            }

            var first = _firstTurned.Value;
            _firstTurned = null;
            _attempts++;

            if (first.Value.Identifier == tapped.Value.Identifier)
            {
                first.Card.BackgroundColor = tapped.Card.BackgroundColor = AppConfigConstants.AppTheme.ColorBaseColor3;
                if (++_pairsFound == _wordCount)
                {
                    MemoryFinished?.Invoke((_wordCount, _attempts, _wrongAnswers));
                }
                return;
            }

            _wrongAnswers++;
            _waitingForWrongPair = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(MillisecondsWrongPairShown), () =>
            {
                first.Card.Text = tapped.Card.Text = string.Empty;
                _waitingForWrongPair = false;
                return false;
            });
        }
    }
}
