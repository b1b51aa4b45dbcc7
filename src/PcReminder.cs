using UnityEngine;

// The panel the main menu shows to remind players of the PC version
public class PcReminder : MonoBehaviour
{
}
