/*
 * Immutable types describe the audio output, audio input and camera devices seen at one moment,
 * along with a default device for each kind, and an event argument carries the old and new
 * snapshot plus a reason string. The comparer checks two snapshots field by field and compares
 * lists by position, so a reordering counts as a change. Constructors turn null lists into empty
 * lists and null strings into empty strings, so readers can use Count or compare strings without
 * null checks; only the three default devices may stay null.
 */
using System;
using System.Collections.Generic;

namespace Zaldato.Message.AV
{
    public class AVDevicesChangedEventArgs : EventArgs
    {
        public AVDevicesChangedEventArgs(AVDeviceSnapshot oldSnapshot, AVDeviceSnapshot newSnapshot, string reason)
        {
            OldSnapshot = oldSnapshot;
            NewSnapshot = newSnapshot;
            Reason = reason;
        }

        public AVDeviceSnapshot OldSnapshot { get; }

        public AVDeviceSnapshot NewSnapshot { get; }

        public string Reason { get; }
    }

    public class AVDeviceSnapshot
    {
        /// <summary>
        /// Holds no devices and null defaults; its lists are fresh List instances exposed only
        /// through IReadOnlyList.
        /// </summary>
        public static readonly AVDeviceSnapshot Empty = new AVDeviceSnapshot(
            new List<AVDeviceInfo>(),
            new List<AVDeviceInfo>(),
            new List<AVDeviceInfo>(),
            null,
            null,
            null);

        public AVDeviceSnapshot(
            IReadOnlyList<AVDeviceInfo> outputDevices,
            IReadOnlyList<AVDeviceInfo> inputDevices,
            IReadOnlyList<AVDeviceInfo> cameraDevices,
            AVDeviceInfo defaultOutputDevice,
            AVDeviceInfo defaultInputDevice,
            AVDeviceInfo defaultCameraDevice)
        {
            // A null argument becomes an empty list, so the comparer's null-list branch is never
            // reached for lists taken from a snapshot.
            OutputDevices = outputDevices ?? new List<AVDeviceInfo>();
            InputDevices = inputDevices ?? new List<AVDeviceInfo>();
            CameraDevices = cameraDevices ?? new List<AVDeviceInfo>();
            DefaultOutputDevice = defaultOutputDevice;
            DefaultInputDevice = defaultInputDevice;
            DefaultCameraDevice = defaultCameraDevice;
        }

        public IReadOnlyList<AVDeviceInfo> OutputDevices { get; }

        public IReadOnlyList<AVDeviceInfo> InputDevices { get; }

        public IReadOnlyList<AVDeviceInfo> CameraDevices { get; }

        public AVDeviceInfo DefaultOutputDevice { get; }

        public AVDeviceInfo DefaultInputDevice { get; }

        public AVDeviceInfo DefaultCameraDevice { get; }
    }

    public class AVDeviceInfo
    {
        public AVDeviceInfo(string id, string name, string friendlyName, AVDeviceKind kind, string state, bool isAvailable, bool isDefault, bool isBluetooth)
        {
            Id = id ?? string.Empty;
            Name = name ?? string.Empty;
            FriendlyName = friendlyName ?? string.Empty;
            Kind = kind;
            State = state ?? string.Empty;
            IsAvailable = isAvailable;
            IsDefault = isDefault;
            IsBluetooth = isBluetooth;
        }

        public string Id { get; }

        public string Name { get; }

        public string FriendlyName { get; }

        public AVDeviceKind Kind { get; }

        public string State { get; }

        public bool IsAvailable { get; }

        public bool IsDefault { get; }

        public bool IsBluetooth { get; }

        /// <summary>
        /// Returns this same instance when the flag already matches; otherwise it returns a copy
        /// with only IsDefault changed. Callers must use the returned value, because no instance is
        /// ever mutated.
        /// </summary>
        public AVDeviceInfo WithDefault(bool isDefault)
        {
            if (IsDefault == isDefault)
            {
                return this;
            }

            return new AVDeviceInfo(Id, Name, FriendlyName, Kind, State, IsAvailable, isDefault, IsBluetooth);
        }
    }

    internal static class AVDeviceSnapshotComparer
    {
        public static bool AreEqual(AVDeviceSnapshot left, AVDeviceSnapshot right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            // Two nulls were already accepted by the reference check above, so reaching here with
            // one null means exactly one side is missing.
            if (left == null || right == null)
            {
                return false;
            }

            // Stops at the first part that differs. Defaults use the same device comparison, so a
            // default that is null in one snapshot and set in the other counts as a change.
            return AreDeviceListsEqual(left.OutputDevices, right.OutputDevices)
                && AreDeviceListsEqual(left.InputDevices, right.InputDevices)
                && AreDeviceListsEqual(left.CameraDevices, right.CameraDevices)
                && AreDevicesEqual(left.DefaultOutputDevice, right.DefaultOutputDevice)
                && AreDevicesEqual(left.DefaultInputDevice, right.DefaultInputDevice)
                && AreDevicesEqual(left.DefaultCameraDevice, right.DefaultCameraDevice);
        }

        private static bool AreDeviceListsEqual(IReadOnlyList<AVDeviceInfo> left, IReadOnlyList<AVDeviceInfo> right)
        {
            if (left == null || right == null)
            {
                // Both null counts as equal; exactly one null counts as unequal.
                return ReferenceEquals(left, right);
            }

            if (left.Count != right.Count)
            {
                return false;
            }

            // Devices are compared by position: lists [A, B] and [B, A] hold the same devices but
            // compare unequal.
            for (int index = 0; index < left.Count; index++)
            {
                if (!AreDevicesEqual(left[index], right[index]))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool AreDevicesEqual(AVDeviceInfo left, AVDeviceInfo right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left == null || right == null)
            {
                return false;
            }

            // Id ignores case, so "abc" matches "ABC", while Name, FriendlyName and State need an
            // exact ordinal match; every flag, IsDefault included, must also agree.
            return string.Equals(left.Id, right.Id, StringComparison.OrdinalIgnoreCase)
                && string.Equals(left.Name, right.Name, StringComparison.Ordinal)
                && string.Equals(left.FriendlyName, right.FriendlyName, StringComparison.Ordinal)
                && left.Kind == right.Kind
                && string.Equals(left.State, right.State, StringComparison.Ordinal)
                && left.IsAvailable == right.IsAvailable
                && left.IsDefault == right.IsDefault
                && left.IsBluetooth == right.IsBluetooth;
        }
    }
}
