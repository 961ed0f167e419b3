/*
 * Plain holder for one question's code, type, prompt and flag.
 */
using System;

namespace SelbeNo
{
    class clsQuestion
    {
        public string Code;
        public clsOptions.eCodeType Type;
        public string Prompt;
        public bool Required;
    }
}
