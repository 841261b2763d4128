/*
 * Holds one form field name and value for HttpPost. PostParamCollection is the list that DoPost
 * walks in order to build the request body.
 */
using System.Collections.Generic;

namespace Solterix.Common.Http
{
    public class PostParam
    {
        private string _paramter;
        private string _value;

        public PostParam()
        {
        }

        /// <summary>
        /// HttpPost URL-encodes both values when it builds the body, so they are stored here as raw
        /// text.
        /// </summary>
        public PostParam(string paramter, string value)
        {
            this.Paramter = paramter;
            this.Value = value;
        }


        public string Paramter
        {
            get
            {
                return _paramter;
            }
            set
            {
                _paramter = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
    }

    /// <summary>
    /// List of POST params
    /// </summary>
    public class PostParamCollection : List<PostParam>
    {
    }
}
