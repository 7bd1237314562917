/*
 * Switches GameObjects on or off and enables or disables Behaviours, then continues through exit.
 * Definition builds one of two port layouts for each pair. When ActivateCount plus DeactivateCount
 * is positive, it makes one GameObject port per count; otherwise it makes a single list port for
 * each direction. Enablers and Disablers, which map a type to a port count, work the same way
 * against Behaviour list ports. The enter handler reads whichever layout exists, telling them
 * apart by which properties are null. It applies the changes in a fixed order (activate,
 * deactivate, enable, disable), so an object given to both an on port and an off port ends up off.
 */
using Bolt;
using Ludiq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Events;

namespace Pelnovan {
    [UnitCategory("Pelnovan")]
    public class MultiActivivateEnable : Unit {

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlInput enter { get; private set; }

        [DoNotSerialize]
        [PortLabelHidden]
        public ControlOutput exit { get; private set; }

        /// <summary>
        /// These counts pick the layout. If both are zero, the unit uses the "On GameObjects" and
        /// "Off GameObjects" list ports instead of numbered ones.
        /// </summary>
        [Inspectable, UnitHeaderInspectable("Activate Count"), InspectorLabel("Activate Count")]
        public int ActivateCount;
        [Inspectable, UnitHeaderInspectable("Deactivate Count"), InspectorLabel("Deactivate Count")]
        public int DeactivateCount;
        /// <summary>
        /// Each entry creates that many ports typed as the key. For example, {Light: 2} gives "On 0
        /// Light" and "On 1 Light". Entries in either dictionary switch Enable and Disable off for
        /// both directions.
        /// </summary>
        [Inspectable]
        public Dictionary<Type, int> Enablers = new Dictionary<Type, int>();
        [Inspectable]
        public Dictionary<Type, int> Disablers = new Dictionary<Type, int>();

        [DoNotSerialize]
        public ValueInput Enable { get; private set; }

        [DoNotSerialize]
        public ValueInput Disable { get; private set; }

        [DoNotSerialize]
        public ValueInput Activate { get; private set; }

        [DoNotSerialize]
        public ValueInput Deactivate { get; private set; }

        [DoNotSerialize]
        public ReadOnlyCollection<ValueInput> miltiActivate { get; private set; }

        [DoNotSerialize]
        public ReadOnlyCollection<ValueInput> miltiDeactivate { get; private set; }

        [DoNotSerialize]
        public ReadOnlyCollection<ValueInput> miltiEnable { get; private set; }

        [DoNotSerialize]
        public ReadOnlyCollection<ValueInput> miltiDisable { get; private set; }

        protected override void Definition() {
            enter = ControlInput("enter", flow => {

                // A list port is read only when it has a connection, so an unconnected list input
                // is skipped rather than evaluated.
                if(Activate != null && Activate.hasAnyConnection) {
                    List<GameObject> activate = flow.GetValue<List<GameObject>>(Activate);
                    if(activate != null) foreach(var x in activate) x.SetActive(true);
                }
                if(miltiActivate != null) {
                    foreach(var x in miltiActivate) {
                        GameObject activate = flow.GetValue<GameObject>(x);
                        if(activate != null) activate.SetActive(true);
                    }
                }

                if(Deactivate != null && Deactivate.hasAnyConnection) {
                    List<GameObject> deactivate = flow.GetValue<List<GameObject>>(Deactivate);
                    if(deactivate != null) foreach(var x in deactivate) x.SetActive(false);
                }
                if(miltiDeactivate != null) {
                    foreach(var x in miltiDeactivate) {
                        GameObject deactivate = flow.GetValue<GameObject>(x);
                        if(deactivate != null) deactivate.SetActive(false);
                    }
                }

                if(Enable != null && Enable.hasAnyConnection) {
                    List<Behaviour> enable = flow.GetValue<List<Behaviour>>(Enable);
                    if(enable != null) foreach(var x in enable) {
                        x.enabled = true;
                    }
                }
                if(miltiEnable != null) {
                    foreach(var x in miltiEnable) {
                        // These ports are typed by the dictionary key, so the value is read as
                        // object and tried as both Behaviour and GameObject. A null value, or one
                        // that is neither type, changes nothing.
                        object o = flow.GetValue(x);
                        Behaviour b = o as Behaviour;
                        if(b != null) b.enabled = true;
                        GameObject go = o as GameObject;
                        if(go != null) go.SetActive(true);
                    }
                }

                if(Disable != null && Disable.hasAnyConnection) {
                    List<Behaviour> disable = flow.GetValue<List<Behaviour>>(Disable);
                    if(disable != null) foreach(var x in disable) {
                        x.enabled = false;
                    }
                }
                if(miltiDisable != null) {
                    foreach(var x in miltiDisable) {
                        object o = flow.GetValue(x);
                        Behaviour b = o as Behaviour;
                        if(b != null) b.enabled = false;
                        GameObject go = o as GameObject;
                        if(go != null) go.SetActive(false);
                    }
                }
                
                return exit;
            });

            exit = ControlOutput("exit");

            Succession(enter, exit);

            if(ActivateCount + DeactivateCount > 0) {
                var activate = new List<ValueInput>();
                // The read-only view wraps the same list, so ports added in the loop below appear
                // in miltiActivate.
                miltiActivate = activate.AsReadOnly();
                for(int i = 0; i < ActivateCount; i++) {
                    activate.Add(ValueInput<GameObject>("On " + i + " GameObject", null));
                }
                // The list port is nulled so the enter handler's null check skips the list path in
                // this layout.
                Activate = null;
                var deactivate = new List<ValueInput>();
                miltiDeactivate = deactivate.AsReadOnly();
                for(int i = 0; i < DeactivateCount; i++) {
                    deactivate.Add(ValueInput<GameObject>("Off " + i + " GameObject", null));
                }
                Deactivate = null;
            } else {
                miltiActivate = null;
                miltiDeactivate = null;
                Activate = ValueInput<List<GameObject>>("On GameObjects");
                Deactivate = ValueInput<List<GameObject>>("Off GameObjects");
            }

            // This layout is chosen separately from the activate/deactivate one, so numbered
            // GameObject ports can sit beside Behaviour list ports.
            if(Enablers.Count + Disablers.Count > 0) {
                var enable = new List<ValueInput>();
                miltiEnable = enable.AsReadOnly();
                foreach(var e in Enablers) {
                    for(int i = 0; i < e.Value; i++) {
                        // AllowsNull and a null default let an unconnected port yield null, which
                        // the enter handler ignores.
                        var valueInput = ValueInput(e.Key, "On " + i + " " + e.Key.Name).AllowsNull();
                        valueInput.SetDefaultValue(null);
                        enable.Add(valueInput);
                    }
                }
                Enable = null;

                var disable = new List<ValueInput>();
                miltiDisable = disable.AsReadOnly();
                foreach(var e in Disablers) {
                    for(int i = 0; i < e.Value; i++) {
                        var valueInput = ValueInput(e.Key, "Off " + i + " " + e.Key.Name).AllowsNull();
                        valueInput.SetDefaultValue(null);
                        disable.Add(valueInput);
                    }
                }
                Disable = null;
            } else {
                miltiEnable = null;
                miltiDisable = null;
                // These list ports are typed to Behaviour. Only the numbered layout also accepts
                // GameObjects for enabling and disabling.
                Enable = ValueInput<List<Behaviour>>("Enable");
                Disable = ValueInput<List<Behaviour>>("Disable");
            }
		}
    }
}
