/*
 * Generates a new GUID as 32 hex characters, hyphens removed.
 */
using System;

namespace Dorrovo.Auth
{
    public sealed class DeviceIdGenerator : IDeviceIdGenerator
    {
        public string GetRandomGuid() => Guid.NewGuid().ToString().Replace("-", "");
    }
}
