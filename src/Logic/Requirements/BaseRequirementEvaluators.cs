/*
 * Decides whether config requirements hold for a player profile and shop item. It maps each
 * requirement to an evaluator by a type switch and asks that evaluator. AreValid treats an array
 * as an AND of its entries. OrListRequirement entries go to an evaluator that calls back into
 * AreValid for each child, so nested lists recurse through these two. FindAllRequirementsOfType
 * walks the same nesting to collect requirements of one type. Evaluators are built fresh on every
 * check and hold only the requirement they wrap.
 */
using System;
using System.Collections.Generic;

namespace Logic.Requirements
{
    /// <summary>
    /// Raised by GetEvaluator when a requirement's runtime type matches none of the known
    /// requirement classes; the message names that type.
    /// </summary>
    public class RequirementEvaluatorNotFoundException : System.Exception
    {
        public RequirementEvaluatorNotFoundException(com.torvinex.pangolin.config.Requirement requirement)
            : base(string.Format("Could not find evaluator for requirement of type {0}", requirement.GetType().Name))
        {

        }
    }

    public class Requirements
    {
        public Requirements()
        {
        }

        /// <summary>
        /// ANDs the array: null entries are skipped, the first failing entry returns false at once,
        /// and an empty or all-null array yields true.
        /// </summary>
        public static bool AreValid(com.torvinex.pangolin.config.Requirement[] requirements, PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItemTemplate)
        {
            for (int i = 0; i < requirements.Length; i++)
            {
                com.torvinex.pangolin.config.Requirement candidate = requirements[i];
                if (candidate == null)
                {
                    continue;
                }
                if (!Requirements.GetEvaluator(candidate).IsValid(profile, shopItemTemplate))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A null requirement counts as met, matching how AreValid skips null entries.
        /// </summary>
        public static bool IsValid(com.torvinex.pangolin.config.Requirement req, PlayerProfile profile, com.torvinex.pangolin.config.ShopItemTemplate shopItemTemplate)
        {
            return req == null || Requirements.GetEvaluator(req).IsValid(profile, shopItemTemplate);
        }

        /// <summary>
        /// Collects every requirement assignable to T and descends into the children of each
        /// OrListRequirement. Everything goes into the same output list, so a caller can pass its
        /// own list to reuse it, and results come out depth-first. An OrListRequirement that is
        /// itself assignable to T is added and then searched as well.
        /// </summary>
        public static List<T> FindAllRequirementsOfType<T>(com.torvinex.pangolin.config.Requirement[] requirements, List<T> output = null)
            where T : com.torvinex.pangolin.config.Requirement
        {
            if (output == null)
            {
                output = new List<T>();
            }
            Type type = typeof(T);
            for (int i = 0; i < requirements.Length; i++)
            {
                com.torvinex.pangolin.config.Requirement current = requirements[i];
                if (type.IsAssignableFrom(current.GetType()))
                {
                    output.Add(current as T);
                }
                if (current is com.torvinex.pangolin.config.OrListRequirement)
                {
                    Requirements.FindAllRequirementsOfType<T>((current as com.torvinex.pangolin.config.OrListRequirement).Requirements, output);
                }
            }
            return output;
        }

        /// <summary>
        /// Checks the known types in a fixed order with 'as' and wraps the first match in a new
        /// evaluator. Any other type throws RequirementEvaluatorNotFoundException, so a new
        /// requirement class needs its own branch here.
        /// </summary>
        private static IRequirementEvaluator GetEvaluator(com.torvinex.pangolin.config.Requirement requirement)
        {
            var statRequirement = requirement as com.torvinex.pangolin.config.StatRequirement;
            if (statRequirement != null)
            {
                return new StatRequirementEvaluator(statRequirement);
            }
            var timeRequirement = requirement as com.torvinex.pangolin.config.DateTimeRequirement;
            if (timeRequirement != null)
            {
                return new DateTimeRequirementEvaluator(timeRequirement);
            }
            var orList = requirement as com.torvinex.pangolin.config.OrListRequirement;
            if (orList != null)
            {
                return new OrListRequirementEvaluator(orList);
            }
            var regionRequirement = requirement as com.torvinex.pangolin.config.RegionRequirement;
            if (regionRequirement != null)
            {
                return new RegionRequirementEvaluator(regionRequirement);
            }
            var languageRequirement = requirement as com.torvinex.pangolin.config.LanguageRequirement;
            if (languageRequirement != null)
            {
                return new LanguageRequirementEvaluator(languageRequirement);
            }
            var daysSincePurchase = requirement as com.torvinex.pangolin.config.DaysSincePurchaseRequirement;
            if (daysSincePurchase != null)
            {
                return new DaysSincePurchaseRequirementEvaluator(daysSincePurchase);
            }
            var daysSinceLogin = requirement as com.torvinex.pangolin.config.DaysSinceLoginRequirement;
            if (daysSinceLogin != null)
            {
                return new DaysSinceLoginRequirementEvaluator(daysSinceLogin);
            }
            var purchaseLimitRequirement = requirement as com.torvinex.pangolin.config.PurchaseLimitRequirement;
            if (purchaseLimitRequirement != null)
            {
                return new PurchaseLimitRequirementEvaluator(purchaseLimitRequirement);
            }
            throw new RequirementEvaluatorNotFoundException(requirement);
        }
    }
}
