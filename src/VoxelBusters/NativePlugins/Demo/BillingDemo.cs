/*
 * Empty subclass of NPDisabledFeatureDemo; everything it does comes from that base class.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;


namespace VoxelBusters.NativePlugins.Demo
{
	public class BillingDemo : NPDisabledFeatureDemo 
	{

	}
}
