-- Schema and lookup rows of the Unity database (SQLite). The start (Global.asax) runs this file
-- when the database file is missing.

CREATE TABLE "AVPS11To12EmployeeInteraction" (
  "AVPS11To12EmployeeInteractionId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "AVPSEmployeeTypeId" int NOT NULL,
  "AVPSInteractionTypeId" int NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPS11To12WellVisit" (
  "AVPS11To12WellVisitId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "VaccTimePct" int NOT NULL,
  "VaccRecTimeId" int NOT NULL,
  "RecomConf_Tdap" int NOT NULL,
  "RecomConf_HPV" int NOT NULL,
  "RecomConf_ACWY" int NOT NULL,
  "RecomConf_GenderDiffId" int NOT NULL,
  "AddrQues_Tdap" int NOT NULL,
  "AddrQues_HPV" int NOT NULL,
  "AddrQues_ACWY" int NOT NULL,
  "AddrQues_GenderDiffId" int NOT NULL,
  "FirstVisitRec_Tdap" int NOT NULL,
  "FirstVisitRec_HPV" int NOT NULL,
  "FirstVisitRec_ACWY" int NOT NULL,
  "FirstVisitRec_GenderLikeId" int NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPS16EmployeeInteraction" (
  "AVPS16EmployeeInteractionId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "AVPSEmployeeTypeId" int NOT NULL,
  "AVPSInteractionTypeId" int NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPS16WellVisit" (
  "AVPS16WellVisitId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "ACWYBoostRecCt" int NOT NULL,
  "MenBRecCt" int NULL,
  "VaccTimePct" int NOT NULL,
  "VaccRecTimeId" int NOT NULL,
  "RecomConf_ACWY" int NOT NULL,
  "RecomConf_MenB" int NULL,
  "RecomConf_GenderDiffId" int NOT NULL,
  "AddrQues_ACWY" int NOT NULL,
  "AddrQues_MenB" int NULL,
  "AddrQues_GenderDiffId" int NOT NULL,
  "FirstVisitRec_ACWY" int NOT NULL,
  "FirstVisitRec_MenB" int NULL,
  "FirstVisitRec_GenderLikeId" int NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSAgeGoals" (
  "AVPSAgeGoalId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "MAgeGoal_Tdap" int NOT NULL,
  "MAgeGoal_HPVInit" int NOT NULL,
  "MAgeGoal_HPVComp" int NOT NULL,
  "MAgeGoal_ACWY" int NOT NULL,
  "MAgeGoal_ACWYBoost" int NOT NULL,
  "MAgeGoal_MenB" int NULL,
  "FAgeGoal_Tdap" int NOT NULL,
  "FAgeGoal_HPVInit" int NOT NULL,
  "FAgeGoal_HPVComp" int NOT NULL,
  "FAgeGoal_ACWY" int NOT NULL,
  "FAgeGoal_ACWYBoost" int NOT NULL,
  "FAgeGoal_MenB" int NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSDemographics" (
  "AVPSDemographicsId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "GenderId" int NOT NULL,
  "Age" int NOT NULL,
  "PracticeYears" int NOT NULL,
  "ClinicYears" int NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSDiscussions" (
  "AVPSDiscussionId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "MDisc_Tdap" int NOT NULL,
  "MDisc_HPV" int NOT NULL,
  "MDisc_ACWY" int NOT NULL,
  "MDisc_ACWYBoost" int NOT NULL,
  "MDisc_MenB" int NULL,
  "MRec_Tdap" int NOT NULL,
  "MRec_HPV" int NOT NULL,
  "MRec_ACWY" int NOT NULL,
  "MRec_ACWYBoost" int NOT NULL,
  "MRec_MenB" int NULL,
  "FDisc_Tdap" int NOT NULL,
  "FDisc_HPV" int NOT NULL,
  "FDisc_ACWY" int NOT NULL,
  "FDisc_ACWYBoost" int NOT NULL,
  "FDisc_MenB" int NULL,
  "FRec_Tdap" int NOT NULL,
  "FRec_HPV" int NOT NULL,
  "FRec_ACWY" int NOT NULL,
  "FRec_ACWYBoost" int NOT NULL,
  "FRec_MenB" int NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSEmployeeTypes" (
  "AVPSEmployeeTypeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AVPSEmployeeType1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSGenderDifferences" (
  "AVPSGenderDifferenceId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AVPSGenderDifference1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSGenderLikelihoods" (
  "AVPSGenderLikelihoodId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AVPSGenderLikelihood1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSInteractionTypes" (
  "AVPSInteractionTypeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AVPSInteractionType1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "AVPSVisitTimes" (
  "AVPSVisitTimeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "AVPSVisitTime1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "DualChildRaces" (
  "DualChildRaceId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SurveyCodeId" int NOT NULL,
  "RaceId" int NOT NULL,
  "OtherExplanation" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "DualDemographics" (
  "DualDemographicsId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SurveyCodeId" int NOT NULL,
  "ParentGenderId" int NOT NULL,
  "ParentAge" int NOT NULL,
  "ChildGenderId" int NOT NULL,
  "ChildAge" int NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "DualParentRaces" (
  "DualParentRaceId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SurveyCodeId" int NOT NULL,
  "RaceId" int NOT NULL,
  "OtherExplanation" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "DualParentSurveys" (
  "DualParentSurveyId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SurveyCodeId" int NOT NULL,
  "SurveyAgeId" int NOT NULL,
  "TdapRecommended" bit NULL,
  "MenACWYRecommended" bit NULL,
  "MenBRecommended" bit NULL,
  "HPVRecommended" bit NULL,
  "TdapOrder" int NULL,
  "MenACWYOrder" int NULL,
  "MenBOrder" int NULL,
  "HPVOrder" int NULL,
  "TdapReceived" bit NULL,
  "MenACWYReceived" bit NULL,
  "MenBReceived" bit NULL,
  "HPVReceived" bit NULL,
  "TdapNotReceivedReason" nvarchar NULL,
  "MenACWYNotReceivedReason" nvarchar NULL,
  "MenBNotReceivedReason" nvarchar NULL,
  "HPVNotReceivedReason" nvarchar NULL,
  "ShotRecommendation" nvarchar NULL,
  "ShotImpression" nvarchar NULL,
  "AllShotsRecommendation" nvarchar NULL,
  "AskProviderQuestions" nvarchar NULL,
  "QuestionEffectiveness" nvarchar NULL,
  "EverDelayed" nvarchar NULL,
  "CanDiscuss" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "DualProviderSurveys" (
  "DualProviderSurveyId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SurveyCodeId" int NOT NULL,
  "SurveyAgeId" int NOT NULL,
  "TdapRecommended" bit NULL,
  "MenACWYRecommended" bit NULL,
  "MenBRecommended" bit NULL,
  "HPVRecommended" bit NULL,
  "HPVRecommendedDose" int NULL,
  "BelieveConsent" nvarchar NULL,
  "TdapOrder" int NULL,
  "MenACWYOrder" int NULL,
  "MenBOrder" int NULL,
  "HPVOrder" int NULL,
  "BundlesRecommendation" nvarchar NULL,
  "AllShotsRecommendation" nvarchar NULL,
  "AskProviderQuestions" nvarchar NULL,
  "QuestionEffectiveness" nvarchar NULL,
  "TdapReceived" bit NULL,
  "MenACWYReceived" bit NULL,
  "MenBReceived" bit NULL,
  "HPVReceived" bit NULL,
  "TdapNotReceivedReason" nvarchar NULL,
  "MenACWYNotReceivedReason" nvarchar NULL,
  "MenBNotReceivedReason" nvarchar NULL,
  "HPVNotReceivedReason" nvarchar NULL,
  "TdapVaccineNotRecommendedReason" nvarchar NULL,
  "TdapWorriedAboutSafetyReason" nvarchar NULL,
  "MenACWYVaccineNotRecommendedReason" nvarchar NULL,
  "MenACWYWorriedAboutSafetyReason" nvarchar NULL,
  "MenBVaccineNotRecommendedReason" nvarchar NULL,
  "MenBWorriedAboutSafetyReason" nvarchar NULL,
  "HPVVaccineNotRecommendedReason" nvarchar NULL,
  "HPVWorriedAboutSafetyReason" nvarchar NULL,
  "OverallHesitation" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "Genders" (
  "GenderId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Gender1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "Practices" (
  "PracticeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Practice1" nvarchar NULL,
  "HasMenB" bit NOT NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "Providers" (
  "ProviderId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "PracticeId" int NOT NULL,
  "FirstName" nvarchar NULL,
  "LastName" nvarchar NULL,
  "Title" nvarchar NULL,
  "AddressLine1" nvarchar NULL,
  "AddressLine2" nvarchar NULL,
  "City" nvarchar NULL,
  "StateId" int NOT NULL,
  "Zip" nvarchar NOT NULL,
  "Email" nvarchar NULL,
  "WorkPhone" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "ProviderRaces" (
  "ProviderRaceId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "ProviderId" int NOT NULL,
  "RaceId" int NOT NULL,
  "OtherExplanation" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "Races" (
  "RaceId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Race1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "States" (
  "StateId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "State1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "SurveyAges" (
  "SurveyAgeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "SurveyAge1" nvarchar NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "SurveyCodes" (
  "SurveyCodeId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "PracticeId" int NOT NULL,
  "ProviderId" int NOT NULL,
  "UserId" int NOT NULL,
  "SurveyAgeId" int NOT NULL,
  "SurveyCode1" int NOT NULL,
  "ProviderStarted" bit NOT NULL,
  "ProviderStartedTime" datetime NULL,
  "ProviderCompleted" bit NOT NULL,
  "ProviderCompletedTime" datetime NULL,
  "PatientStarted" bit NOT NULL,
  "PatientStartedTime" datetime NULL,
  "PatientCompleted" bit NOT NULL,
  "PatientCompletedTime" datetime NULL,
  "Active" bit NOT NULL,
  "CreatedOn" datetime NOT NULL,
  "CreatedBy" nvarchar NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL
);

CREATE TABLE "Users" (
  "UserId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "Username" nvarchar NULL UNIQUE COLLATE NOCASE,
  "FirstName" nvarchar NULL,
  "LastName" nvarchar NULL,
  "Email" nvarchar NULL,
  "Active" bit NOT NULL,
  "ModifiedOn" datetime NULL,
  "ModifiedBy" nvarchar NULL,
  "CreateDate" datetime NULL,
  "CreateUserId" nvarchar NULL
);

CREATE TABLE "webpages_Roles" (
  "RoleId" INTEGER PRIMARY KEY AUTOINCREMENT,
  "RoleName" nvarchar NULL
);

-- Sign-in tables of the WebMatrix.WebData stand-in (stubs/)
CREATE TABLE "webpages_Membership" (
  "UserId" INTEGER PRIMARY KEY,
  "CreateDate" datetime NULL,
  "IsConfirmed" bit NOT NULL DEFAULT 0,
  "Password" nvarchar NOT NULL,
  "PasswordChangedDate" datetime NULL,
  "PasswordSalt" nvarchar NOT NULL
);

CREATE TABLE "webpages_UsersInRoles" (
  "UserId" int NOT NULL,
  "RoleId" int NOT NULL,
  PRIMARY KEY ("UserId", "RoleId")
);

INSERT INTO "Genders" ("GenderId", "Gender1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'Male', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'Female', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "Races" ("RaceId", "Race1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'African American or Black', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'American Indian or Alaska Native', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'Asian', 1, '2026-01-01 00:00:00', 'system'),
  (4, 'Hispanic or Latino', 1, '2026-01-01 00:00:00', 'system'),
  (5, 'White', 1, '2026-01-01 00:00:00', 'system'),
  (6, 'Native Hawaiian or other Pacific Islander', 1, '2026-01-01 00:00:00', 'system'),
  (7, 'Other', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "States" ("StateId", "State1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'Alabama', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'Alaska', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'Arizona', 1, '2026-01-01 00:00:00', 'system'),
  (4, 'Arkansas', 1, '2026-01-01 00:00:00', 'system'),
  (5, 'California', 1, '2026-01-01 00:00:00', 'system'),
  (6, 'Colorado', 1, '2026-01-01 00:00:00', 'system'),
  (7, 'Connecticut', 1, '2026-01-01 00:00:00', 'system'),
  (8, 'Delaware', 1, '2026-01-01 00:00:00', 'system'),
  (9, 'District of Columbia', 1, '2026-01-01 00:00:00', 'system'),
  (10, 'Florida', 1, '2026-01-01 00:00:00', 'system'),
  (11, 'Georgia', 1, '2026-01-01 00:00:00', 'system'),
  (12, 'Hawaii', 1, '2026-01-01 00:00:00', 'system'),
  (13, 'Idaho', 1, '2026-01-01 00:00:00', 'system'),
  (14, 'Illinois', 1, '2026-01-01 00:00:00', 'system'),
  (15, 'Indiana', 1, '2026-01-01 00:00:00', 'system'),
  (16, 'Iowa', 1, '2026-01-01 00:00:00', 'system'),
  (17, 'Kansas', 1, '2026-01-01 00:00:00', 'system'),
  (18, 'Kentucky', 1, '2026-01-01 00:00:00', 'system'),
  (19, 'Louisiana', 1, '2026-01-01 00:00:00', 'system'),
  (20, 'Maine', 1, '2026-01-01 00:00:00', 'system'),
  (21, 'Maryland', 1, '2026-01-01 00:00:00', 'system'),
  (22, 'Massachusetts', 1, '2026-01-01 00:00:00', 'system'),
  (23, 'Michigan', 1, '2026-01-01 00:00:00', 'system'),
  (24, 'Minnesota', 1, '2026-01-01 00:00:00', 'system'),
  (25, 'Mississippi', 1, '2026-01-01 00:00:00', 'system'),
  (26, 'Missouri', 1, '2026-01-01 00:00:00', 'system'),
  (27, 'Montana', 1, '2026-01-01 00:00:00', 'system'),
  (28, 'Nebraska', 1, '2026-01-01 00:00:00', 'system'),
  (29, 'Nevada', 1, '2026-01-01 00:00:00', 'system'),
  (30, 'New Hampshire', 1, '2026-01-01 00:00:00', 'system'),
  (31, 'New Jersey', 1, '2026-01-01 00:00:00', 'system'),
  (32, 'New Mexico', 1, '2026-01-01 00:00:00', 'system'),
  (33, 'New York', 1, '2026-01-01 00:00:00', 'system'),
  (34, 'North Carolina', 1, '2026-01-01 00:00:00', 'system'),
  (35, 'North Dakota', 1, '2026-01-01 00:00:00', 'system'),
  (36, 'Ohio', 1, '2026-01-01 00:00:00', 'system'),
  (37, 'Oklahoma', 1, '2026-01-01 00:00:00', 'system'),
  (38, 'Oregon', 1, '2026-01-01 00:00:00', 'system'),
  (39, 'Pennsylvania', 1, '2026-01-01 00:00:00', 'system'),
  (40, 'Rhode Island', 1, '2026-01-01 00:00:00', 'system'),
  (41, 'South Carolina', 1, '2026-01-01 00:00:00', 'system'),
  (42, 'South Dakota', 1, '2026-01-01 00:00:00', 'system'),
  (43, 'Tennessee', 1, '2026-01-01 00:00:00', 'system'),
  (44, 'Texas', 1, '2026-01-01 00:00:00', 'system'),
  (45, 'Utah', 1, '2026-01-01 00:00:00', 'system'),
  (46, 'Vermont', 1, '2026-01-01 00:00:00', 'system'),
  (47, 'Virginia', 1, '2026-01-01 00:00:00', 'system'),
  (48, 'Washington', 1, '2026-01-01 00:00:00', 'system'),
  (49, 'West Virginia', 1, '2026-01-01 00:00:00', 'system'),
  (50, 'Wisconsin', 1, '2026-01-01 00:00:00', 'system'),
  (51, 'Wyoming', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "SurveyAges" ("SurveyAgeId", "SurveyAge1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, '11-12', 1, '2026-01-01 00:00:00', 'system'),
  (2, '16', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "AVPSVisitTimes" ("AVPSVisitTimeId", "AVPSVisitTime1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'At the beginning of the visit', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'During the physical exam', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'At the end of the visit', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "AVPSGenderDifferences" ("AVPSGenderDifferenceId", "AVPSGenderDifference1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'More for boys', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'No difference', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'More for girls', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "AVPSGenderLikelihoods" ("AVPSGenderLikelihoodId", "AVPSGenderLikelihood1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'More likely for boys', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'Equally likely', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'More likely for girls', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "AVPSEmployeeTypes" ("AVPSEmployeeTypeId", "AVPSEmployeeType1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'Receptionist', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'Medical assistant', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'Nurse', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "AVPSInteractionTypes" ("AVPSInteractionTypeId", "AVPSInteractionType1", "Active", "CreatedOn", "CreatedBy") VALUES
  (1, 'Provides', 1, '2026-01-01 00:00:00', 'system'),
  (2, 'Discusses', 1, '2026-01-01 00:00:00', 'system'),
  (3, 'Answers', 1, '2026-01-01 00:00:00', 'system'),
  (4, 'Recommends', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "webpages_Roles" ("RoleId", "RoleName") VALUES (1, 'Administrator'), (2, 'Disabled');

-- The first Administrator: user name admin, password UnityAdmin1 (README)
INSERT INTO "Users" ("UserId", "Username", "FirstName", "LastName", "Email", "Active", "CreateDate", "CreateUserId")
  VALUES (1, 'admin', 'First', 'Administrator', 'admin@localhost', 1, '2026-01-01 00:00:00', 'system');
INSERT INTO "webpages_Membership" ("UserId", "CreateDate", "IsConfirmed", "Password", "PasswordChangedDate", "PasswordSalt")
  VALUES (1, '2026-01-01 00:00:00', 1, 'ANu+lP9EVLfDasdlHI2lDd3rpsCPV4vvcga/WRoyS8TDcrnwOld5rptxBA340z/Qjg==', '2026-01-01 00:00:00', '');
INSERT INTO "webpages_UsersInRoles" ("UserId", "RoleId") VALUES (1, 1);
