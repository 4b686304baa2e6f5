/*
 * Subclass of NPDisabledFeatureDemo that adds only fields: contact and picture arrays, a scroll
 * view, a 150 row height and a 50 contact cap.
 */
using UnityEngine;
using VoxelBusters.Utility;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo 
	{
		#region Properties

		float						m_eachRowHeight		= 150f;
		float						m_eachColumnWidth;
		int							m_maxContactsToRender					= 50;
		AddressBookContact[]		m_contactsInfo							= null;
		Texture[]					m_contactPictures						= null;	
		GUIScrollView				m_contactsScrollView					= null;		

		#endregion
	}
}
