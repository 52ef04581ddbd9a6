using UnityEngine;
using UnityEngine.UI;

// helmet graphic tinted with a team uniform's helmet colours
public class Helmet2 : MonoBehaviour
{
	public Image helmetBase;
	public Image helmetTrim;

	public void SetHelmetColorsFromUniform(GT_Uniform uniform)
	{
		// GT_Uniform.LoadUniform gives null for an unknown uniform id
		if(uniform == null)
		{
			return;
		}

		helmetBase.color = uniform.HelmetBaseC;
		helmetTrim.color = uniform.HelmetTrimC;
	}
}
