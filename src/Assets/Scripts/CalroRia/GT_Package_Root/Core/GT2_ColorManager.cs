/*
 * ScriptableObject asset holding a serialized list of uniform colors.
 */
using UnityEngine;
using System.Collections.Generic;

public class GT2_ColorManager : ScriptableObject {

    public List<Color> uniformColors;
}
