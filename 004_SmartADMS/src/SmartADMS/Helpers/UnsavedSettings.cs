/*
 * Keeps session state that is not meant to outlive the process: plain static fields behind get/set
 * properties with no store behind them, unlike Settings. Each object-typed field starts as a newly
 * constructed instance, so readers get a non-null value until some caller assigns null, and a
 * restart brings every value back to these initial ones. The fields are shared by all callers with
 * no locking around reads or writes.
 */
using System;

namespace com.alvitra.SmartADMS.Helpers
{
    public static class UnsavedSettings
    {
        #region Private Properties
        private static bool _DebugMode = false;
        private static ADMSTicket _LastADMSTicket = new ADMSTicket();
        private static Truck _SelectedTruck = new Truck();
        private static Contractor _SelectedHauler = new Contractor();
        /// <summary>
        /// Kept in memory only, so it is false again after every start.
        /// </summary>
        private static Boolean _SettingAreDisplayed = false;
        private static Personnel _SelectedPersonnel = new Personnel();
        private static Equipment _SelectedEquipment = new Equipment();
        #endregion

        #region Public Properties

        /// <summary>
        /// Never written to storage; any change lasts only until the process ends.
        /// </summary>
        public static bool DebugMode
        {
            get
            {
                return _DebugMode;
            }
            set
            {
                _DebugMode = value;
            }
        }

        public static ADMSTicket LastADMSTicket
        {
            get
            {
                return _LastADMSTicket;
            }
            set
            {
                _LastADMSTicket = value;
            }
        }

        public static Truck SelectedTruck
        {
            get
            {
                return _SelectedTruck;
            }
            set
            {
                _SelectedTruck = value;
            }
        }

        public static Contractor SelectedHauler
        {
            get
            {
                return _SelectedHauler;
            }
            set
            {
                _SelectedHauler = value;
            }
        }

        public static Boolean SettingAreDisplayed
        {
            get
            {
                return _SettingAreDisplayed;
            }
            set
            {
                _SettingAreDisplayed = value;
            }
        }

        public static Personnel SelectedPersonnel
        {
            get
            {
                return _SelectedPersonnel;
            }
            set
            {
                _SelectedPersonnel = value;
            }
        }

        public static Equipment SelectedEquipment
        {
            get
            {
                return _SelectedEquipment;
            }
            set
            {
                _SelectedEquipment = value;
            }
        }

        #endregion
    }
}
