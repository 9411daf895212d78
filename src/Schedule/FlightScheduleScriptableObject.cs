/*
 * Asset holding the template flight records that the schedule manager copies at random to build
 * new flights.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel.Schedule
{
    [CreateAssetMenu(fileName = "New Schedule", menuName = "Schedule Database", order = 52)]
    public class FlightScheduleScriptableObject: ScriptableObject
    {
        [SerializeField] private List<FlightScheduleRecord> scheduleRecordsList;

        public List<FlightScheduleRecord> RecordsList => scheduleRecordsList;
    }
}
