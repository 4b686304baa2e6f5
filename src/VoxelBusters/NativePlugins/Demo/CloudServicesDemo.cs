/*
 * Empty subclass of NPDisabledFeatureDemo; everything it does comes from that base class.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class CloudServicesDemo : NPDisabledFeatureDemo
	{

	}
}
