/*
 * Gathers questions by code and numbers each new one in turn from 1. The code list keeps a second
 * question with the same code out.
 */
using System.Collections.Generic;


namespace SelbeNo
{
    class Questions
    {
        private List<string> lCodes;
        private Dictionary<clsQuestion, int> lQs;

        private int iNext;

        public void Add(string Code, clsOptions.eCodeType Type,
                        string Prompt, bool Required)
        {
            // A repeated code is skipped without notice, so it uses up no number and the first
            // prompt stays.
            if (lCodes.Contains(Code))
                return;

            clsQuestion oQuestion = new clsQuestion();

            oQuestion.Code = Code;
            oQuestion.Type = Type;
            oQuestion.Prompt = Prompt;
            oQuestion.Required = Required;

            lCodes.Add(Code);
            lQs.Add(oQuestion, iNext++);
        }

        public Questions()
        {
            lCodes = new List<string>();
            lQs = new Dictionary<clsQuestion, int>();
            iNext = 1;
        }
    }
}
