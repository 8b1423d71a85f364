/*
 * Holds a single Vector3 offset, which Newtonsoft.Json serializes through its private setter.
 */
using UnityEngine;

namespace ClientMV.Data
{
	public class SpineData
	{
		public SpineData()
		{
		}

        #region Field
        [IxmeZa.CustomLabel("스파인 객체 위치 오프셋")]
        [Newtonsoft.Json.JsonProperty]
        public Vector3 Offset { get; private set; }
        #endregion
    }
}
