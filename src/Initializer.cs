using System;
using System.Collections.Generic;
using UnityEngine;

namespace Belvovia
{
    public interface InitializerAwake
    {
        void InitAwake(Action callback);
    }

    public interface InitializerStart
    {
        void InitStart(Action callback);
    }

    /// <summary>
    /// Starts the game: every InitAwake in order, then every InitStart, each one after the
    /// previous one's callback, then opens the game.
    /// </summary>
    public class Initializer : MonoBehaviour
    {
        public List<MonoBehaviour> awakeOrder = new List<MonoBehaviour>();
        public List<MonoBehaviour> startOrder = new List<MonoBehaviour>();

        void Start()
        {
            RunAwake(0);
        }

        void RunAwake(int index)
        {
            if (index < awakeOrder.Count)
                ((InitializerAwake)awakeOrder[index]).InitAwake(() => RunAwake(index + 1));
            else
                RunStart(0);
        }

        void RunStart(int index)
        {
            if (index < startOrder.Count)
                ((InitializerStart)startOrder[index]).InitStart(() => RunStart(index + 1));
            else
                PlayerPersistence.Instance.OpenGame();
        }
    }
}
