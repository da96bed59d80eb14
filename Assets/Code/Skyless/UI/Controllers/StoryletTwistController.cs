/*
 * Shows a modal twist view for an event and adds one branch view for each of the event's child
 * branches. When a branch's callback fires, the other branches are removed and the continue button
 * appears. Only the chosen branch is left on screen.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class StoryletTwistController : Controller, IStoryletTwistController
	{
		private readonly IStoryletService _storyletService;
		private readonly IPresenterFactory<IStoryletTwistPresenter> _twistFactory;
		
		public StoryletTwistController(IStoryletService storyletService, IPresenterFactory<IStoryletTwistPresenter> storyletEndPresenterFactory)
		{
			_storyletService = storyletService;
			_twistFactory = storyletEndPresenterFactory;
		}
		
		public void TwistStorylets(EventPresentation eventPresentation)
		{
			var twistPresenter = _twistFactory.Create(Director.Modal, string.Empty);
			twistPresenter.Initialize(eventPresentation);
			
			foreach (var branch in eventPresentation.ChildBranches)
			{
				var presentation = branch;
				var branchPresenter = twistPresenter.CreateBranch(branch);
				
				// The lambda captures the shared twist presenter and this iteration's branch
				// presenter, so the callback keeps only the branch that raised it. The third
				// argument is passed as null.
				branchPresenter.Initialize(presentation, () => CreateEndContent(twistPresenter, branchPresenter), null);
			}
		}

		public void CreateEndContent(IStoryletTwistPresenter twistPresenter, IBranchPresenter branchPresenter)
		{
			twistPresenter.DeleteAllExcept(branchPresenter);
			twistPresenter.UnhideContinueButton();
		}
	}
}
