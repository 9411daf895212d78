/*
 * Fills the flight schedule list at Start, using pooled FlightSelectionItem objects for the
 * records from the GameInstance's FlightScheduleManager. Each record also gets a timer from the
 * TimeController that runs from now until the record's departure time. That timer is handed to the
 * item together with the record.
 */
using System.Collections.Generic;
using UnityEngine;
using Dordevel.Utility;

namespace Dordevel.UserInterface
{
    [RequireComponent(typeof(ObjectPool))]
    public class FlightScheduleScrollView : MonoBehaviour
    {
        [Header("General settings")]
        [SerializeField]
        private ObjectPool objectPool = default;
        [SerializeField]
        private Transform contentTransform = default;

        [Header("Debug")]
        [SerializeField]
        private List<FlightSelectionItem> itemsList = default;

        /// <summary>
        /// Awake runs before Start, so the content parent falls back to this transform before any
        /// items are created.
        /// </summary>
        void Awake()
        {
            if (contentTransform == null)
            {
                contentTransform = transform;
            }
        }

        void Start()
        {
            if (Singleton<GameInstance>.Instance != null
                && Singleton<GameInstance>.Instance.FlightScheduleManager != null)
            {
                InitScrollView(Singleton<GameInstance>.Instance.FlightScheduleManager.ScheduleList);
            }
        }

        void OnValidate()
        {
            if (objectPool == null)
            {
                objectPool = GetComponent<ObjectPool>();
            }
        }

        /// <summary>
        /// The timer duration is the departure time minus the current time, that is, the time left
        /// until departure. The record itself is passed as the timer's second argument.
        /// </summary>
        void InitScrollView(List<FlightScheduleRecord> newValueList)
        {
            Clear();

            ITimeController timeController = Singleton<GameInstance>.Instance.TimeController;

            foreach (var item in newValueList)
            {
                GameObject newObj = objectPool.GetNewGameObject();
                newObj.transform.SetParent(contentTransform);
                newObj.transform.localScale = Vector3.one;

                TimerObject timerObject = timeController.CreateTimer<TimerObject>(
                    item.DepartureTime - timeController.GetCurrentTime(), 
                    item
                );

                FlightSelectionItem flightItem = newObj.GetComponent<FlightSelectionItem>();
                flightItem.Init(item, timerObject);
                
                itemsList.Add(flightItem);
            }
        }

        /// <summary>
        /// Finds the items to reset by searching child components rather than the list field.
        /// GetComponentsInChildren skips inactive objects by default, so only active items are
        /// cleared and hidden.
        /// </summary>
        public void Clear()
        {
            FlightSelectionItem [] items = GetComponentsInChildren<FlightSelectionItem>();

            foreach (var item in items)
            {
                item.Clear();
                objectPool.HideGameObject(item.gameObject);
            }
        }
    }
}
